# Stand-in for the serial button box: answers "octo?" with the line "octo!", then sends a frame of
# ten bytes, one a button, 1 held and 0 not, at once and again whenever the held buttons change.
# The held buttons are read from the file named on the command line ("box hold" writes it).
import os
import select
import sys


def held():
    with open(sys.argv[1]) as f:
        buttons = f.read().split()
    return bytes(1 if str(i) in buttons else 0 for i in range(10))


asked, greeted, sent = b"", False, None
while True:
    if select.select([0], [], [], 0.02)[0]:
        data = os.read(0, 64)
        if not data:
            break
        asked += data
        if b"octo?" in asked:
            asked, greeted, sent = b"", True, None
            os.write(1, b"octo!\n")
    if greeted and held() != sent:
        sent = held()
        os.write(1, sent)

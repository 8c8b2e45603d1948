using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using UnityEngine;

/// <summary>
/// Polls a serial button box for ten buttons on a background worker; every query reconnects lazily
/// if the port is gone.
/// </summary>
public class OctoController
{
    /// <summary>
    /// Per-button cycle: down on the first sample held, pressed once read by ButtonDown, up on
    /// release, then clear.
    /// </summary>
    enum ButtonState
    {
        up,
        down,
        pressed,
        clear
    };
    //global variables used for controlling the serial port
    private static SerialPort port;
    private static ButtonState[] buttonStates = new ButtonState[10];
    /// <summary>
    /// Ports that failed the handshake are never probed again during this run.
    /// </summary>
    private static Dictionary<string, bool> portsTried = new Dictionary<string, bool>();
    private static BackgroundWorker worker = new BackgroundWorker();
    private static bool handlerAttached = false;

    private static void init()
    {
        //if no ports are found don't run
        if (SerialPort.GetPortNames().Length == 0)
        {
            return;
        }


        //look to see if there is a device connected to a port, 
        //if so returns that port number, if not returns null
        string inPort = GetControllerPort();
        if (inPort == null)
        {
            //if no device found don't run
            return;
        }

        //set buttons to known state
        for (int i = 0; i < 10; i++)
        {
            buttonStates[i] = ButtonState.clear;
        }

        //create thread to read port
        Debug.Log("init");
        // The handler is attached only once, because init can run many times.
        if (!handlerAttached)
        {
            worker.DoWork += new DoWorkEventHandler(ReadInput);
        }
        handlerAttached = true;
        worker.RunWorkerAsync();
    }
    private static void ReadInput(object sender, EventArgs e)
    {
        // Each pass reads one byte per button, in order, with 1 meaning held; a lost byte shifts
        // the mapping until things realign.
        for (int i = 0; i < 10; i++)
        {
            //for every button read its state from the serial port
            bool button = (port.ReadByte() == 1);

            //set button states; ButtonDown changes them on the main thread too
            lock (buttonStates)
            {
                if (button)
                {
                    // A held button that has already been seen as down stays pressed, so down
                    // fires once per press.
                    if (buttonStates[i] != ButtonState.pressed)
                        buttonStates[i] = ButtonState.down;
                }
                else if (buttonStates[i] == ButtonState.down ||
                    buttonStates[i] == ButtonState.pressed)
                {
                    buttonStates[i] = ButtonState.up;

                }
                else if (buttonStates[i] == ButtonState.up)
                {
                    buttonStates[i] = ButtonState.clear;
                }
            }
        }
    }
    public static bool ButtonDown(int button)
    {
        //if there are no serial port devices connected
        if (SerialPort.GetPortNames().Length == 0)
        {
            return false;
        }

        //if the serial port is not created/isn't open
        if (port == null)
        {   //kill serialport thread if it exists and re-init
            // CancelAsync only asks to stop; ReadInput never checks for it, so the worker keeps
            // going until its read pass ends.
            if (worker.IsBusy)
            {
                worker.CancelAsync();
            }

            init();
            return false;
        }
        if (!port.IsOpen)
        {
            //kill serialport thread if it exists and re-init
            if (worker.IsBusy)
            {
                worker.CancelAsync();
            }

            init();
            return false;
        }

        //ensure that thread continues to run
        if (!worker.IsBusy)
        {
            // Each work item reads one frame of ten bytes, so polling has to restart it again and
            // again.
            worker.RunWorkerAsync();
        }

        // Reading a down state turns it into pressed, so ButtonDown is true for only one caller
        // per press.
        lock (buttonStates)
        {
            bool result = (buttonStates[button] == ButtonState.down);
            if (result)
            {
                buttonStates[button] = ButtonState.pressed;
            }
            return result;
        }

    }
    public static bool ButtonPressed(int button)
    {
        //if there are no serial port devices connected
        if (SerialPort.GetPortNames().Length == 0)
        {
            return false;
        }

        //if the serial port is not created/isn't open
        if (port == null)
        {   //kill serialport thread if it exists and re-init
            if (worker.IsBusy)
            {
                worker.CancelAsync();
            }

            init();
            return false;
        }
        if (!port.IsOpen)
        {
            //kill serialport thread if it exists and re-init
            if (worker.IsBusy)
            {
                worker.CancelAsync();
            }

            init();
            return false;
        }

        //ensure that thread continues to run
        if (!worker.IsBusy)
        {
            worker.RunWorkerAsync();
        }

        // Unlike ButtonDown, this changes no state, so it can be called freely.
        return (buttonStates[button] == ButtonState.down ||
            buttonStates[button] == ButtonState.pressed);
    }
    /// <summary>
    /// Probes each untried port with an "octo?" message and keeps the first one that answers
    /// "octo!" on a line.
    /// </summary>
    private static string GetControllerPort()
    {
        string[] portNames = SerialPort.GetPortNames();

        foreach (string name in portNames)
        {
            try
            {
                if (portsTried.ContainsKey(name))
                    continue;

                //create session with port
                port = new SerialPort(name, 9600, Parity.None, 8);
                port.ReadTimeout = 1000;
                port.WriteTimeout = 1000;

                //try to open and send a message
                port.Open();
                if (!port.IsOpen)
                {
                    continue;
                }

                port.Write("octo?");

                // A short pause lets the device answer before ReadLine, which waits up to one
                // second.
                System.Threading.Thread.Sleep(100);

                string result = port.ReadLine();
                if (result.Equals("octo!"))
                {
                    return name;
                }
                portsTried.Add(name, false);
                port.Close();
            }
            catch (Exception)
            {
                // A port that threw is marked as tried, so Add cannot hit a duplicate key here.
                portsTried.Add(name, false);
                if (port.IsOpen)
                {
                    port.Close();
                }
            }


        }
        return null;

    }
}

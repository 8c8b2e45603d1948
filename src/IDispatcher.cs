/*
 * Declares a dispatcher that accepts actions through Invoke and runs pending ones.
 */
using System;

public interface IDispatcher {
  void Invoke(Action fn);
  void RunPending();
}

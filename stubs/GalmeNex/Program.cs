// Stand-in for the GalmeNex application, not rebuilt: says that it started, then waits until it is killed.
using System;
using System.Threading;

Console.WriteLine("GalmeNex stand-in started.");
Thread.Sleep(Timeout.Infinite);

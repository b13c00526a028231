/*
 * Shared declarations: save device slots for four players or a shared one, callback and action
 * delegates for loading and saving through stream readers and writers, and generic and smoothing
 * delegates.
 */
using System;
using Xen;
using Xen.Threading;
using System.IO;

namespace GameEngine
{
	// saving and loading enums
	public enum SaveDeviceType { PlayerOne, PlayerTwo, PlayerThree, PlayerFour, Shared }
	
	public delegate void LoadCallback(LoadState loadState);
	public delegate void LoadAction(StreamReader reader);
	public delegate void SaveCallback(SaveState saveState);
	public delegate void SaveAction(StreamWriter writer);

    // generic delegates
    public delegate void SimpleDelegate();
    public delegate void ParameteredDelegate(Object parameter);

    internal delegate float SmootherDelegate(float progress);
}

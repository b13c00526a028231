/*
 * Result records for the storage manager's save and load operations. Each is filled in while its
 * operation runs and is handed to the caller's callback, with any failure stored in Error.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;

namespace GameEngine
{
    public class SaveState
    {
        public Exception Error;
        public string Filename;
        public object SavedObject;
        public object Tag;
        public SaveDeviceType DeviceType;
    }

    #region Returned by LoadCallback

    public class LoadState
    {
        public Exception Error;
        public string Filename;
        public object LoadedObject;
        public Type LoadedObjectType;
        public object Tag;
        public SaveDeviceType DeviceType;
    }

    #endregion
}

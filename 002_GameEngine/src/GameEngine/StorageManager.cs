/*
 * Handles storage-device selection and XML saves and loads through EasyStorage devices: one shared
 * device plus an optional device per local player. Callers queue SaveOperation or LoadOperation
 * objects. Each Update starts at most one on the engine thread pool and runs its callback once the
 * task reports completion. _deviceRequestsPending counts unanswered device prompts, and
 * _wasGuideRequested keeps a second prompt from opening while one is showing. If the player
 * declines a device, queued operations get their callbacks without any I/O. DoPendingOperations
 * drains the queue synchronously.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using EasyStorage;
using Xen;
using Xen.Threading;
using Microsoft.Xna.Framework.GamerServices;

namespace GameEngine
{
    public class StorageManager : IUpdate
    {     
        #region Settings

        /// <summary>
        /// Shared operations use this container; player operations use PlayerContainerPrefix
        /// followed by that player's gamer tag.
        /// </summary>
        const string ContainerName = "Puzzled Scores";
        const string PlayerContainerPrefix = "Puzzled - ";

        #endregion

        #region Fields

        SharedSaveDevice _sharedDevice;
        /// <summary>
        /// Holds a slot for each of the four player indices from construction, null until
        /// CreatePlayerDevice fills it, so indexer lookups never hit a missing key.
        /// </summary>
        readonly Dictionary<PlayerIndex, PlayerSaveDevice> _playerDevices;
        /// <summary>
        /// Operations waiting to start, oldest first; the one currently running is held in
        /// _currentFileOperation instead.
        /// </summary>
        readonly List<IFileOperation> _fileOperations;

        /// <summary>
        /// Raised when a device prompt is requested and lowered when a device is chosen or
        /// declined; AreDeviceRequestsPending reads it.
        /// </summary>
        int _deviceRequestsPending = 0;
        /// <summary>
        /// True while a device prompt is on screen; later requests skip opening another prompt
        /// until this is cleared.
        /// </summary>
        bool _wasGuideRequested = false;

        IFileOperation _currentFileOperation;
        /// <summary>
        /// Completion handle for _currentFileOperation's thread-pool task, polled by Update and
        /// waited on by DoPendingOperations.
        /// </summary>
        WaitCallback _currentWaitCallback;

        /// <summary>
        /// Set when the player chooses to go without storage; queued operations then complete with
        /// their callbacks only.
        /// </summary>
        bool _notUsingStorageDevice = false;
        public bool NotUsingStorageDevice { get { return _notUsingStorageDevice; } }
        public bool AreDeviceRequestsPending { get { return _deviceRequestsPending > 0; } }

        #endregion

        #region Constructor and Initialization

        public StorageManager()
        {
            _fileOperations = new List<IFileOperation>();

            _playerDevices = new Dictionary<PlayerIndex, PlayerSaveDevice>();
            _playerDevices.Add(PlayerIndex.One, null);
            _playerDevices.Add(PlayerIndex.Two, null);
            _playerDevices.Add(PlayerIndex.Three, null);
            _playerDevices.Add(PlayerIndex.Four, null);           

            EasyStorageSettings.SetSupportedLanguages(EasyStorage.Language.English);
        }

        public void Initialize()
        {
        }

        #endregion

        #region Shared Device

        /// <summary>
        /// Creates and registers the shared device and prompts for it unless another prompt is
        /// already open. The pending count rises either way and falls again in SharedDeviceSelected
        /// or DeviceReselectPromptClosed.
        /// </summary>
        public void CreateSharedDevice()
        {
            // Create our device.
            _sharedDevice = new SharedSaveDevice();

            // Tell the core game engine to update this object.
            Core.GameEngine.XnaComponents.Add(_sharedDevice);

            // Hook up events so we know when the file
            // dialog was shown and which player it was for.
            _sharedDevice.DeviceSelectorCanceled += DeviceSelectorCanceled;
            _sharedDevice.DeviceDisconnected += DeviceDisconnected;
            _sharedDevice.DeviceReselectPromptClosed += DeviceReselectPromptClosed;

            // Be notified when the player picks a device.
            _sharedDevice.DeviceSelected += SharedDeviceSelected;

            // Prompt the user to select a storage device.
            if (!_wasGuideRequested)
            {
                _sharedDevice.PromptForDevice();
                _wasGuideRequested = true;
            }

            _deviceRequestsPending++;
        }

        #endregion

        #region Device Events
        
        void DeviceReselectPromptClosed(object sender, SaveDevicePromptEventArgs e)
        {
            // Declining to reselect drops the shared device and switches to running callbacks
            // without I/O; choosing to reselect changes nothing here.
            if (!e.ShowDeviceSelector)
            {
                // The user chose not to use a storage device,
                // so remove the shared device and continue without one
                Core.GameEngine.XnaComponents.Remove(_sharedDevice);
                _sharedDevice = null;
                _notUsingStorageDevice = true;
                _deviceRequestsPending--;

                _wasGuideRequested = false;
            }

        }

        /// <summary>
        /// Runs once a shared device is picked: clears the no-storage flag, loads shared scores,
        /// tells each local player a device was selected, then frees the prompt slot.
        /// </summary>
        void SharedDeviceSelected(object sender, EventArgs e)
        {               
            _notUsingStorageDevice = false;
            Core.SharedScoreManager.LoadSharedScore();

            foreach (PlayerInformation player in Core.SessionManager.LocalPlayers)
            {
                player.DeviceWasSelected();
            }

            _wasGuideRequested = false;
            _deviceRequestsPending--;
        }

        /// <summary>
        /// Mirrors CreateSharedDevice for one player, storing the device in that player's slot. A
        /// disconnect is routed to the same handler as a cancelled selector.
        /// </summary>
        public void CreatePlayerDevice(PlayerIndex playerIndex)
        {
            // Create our device.
            PlayerSaveDevice device = new PlayerSaveDevice(playerIndex);
            _playerDevices[playerIndex] = device;

            // Tell the core game engine to update this object.
            Core.GameEngine.XnaComponents.Add(device);

            // Hook up events so we know when the file
            // dialog was shown and which player it was for.
            device.DeviceSelectorCanceled += DeviceSelectorCanceled;
            device.DeviceDisconnected += DeviceSelectorCanceled;

            // Be notified when the players picks a device.
            device.DeviceSelected += PlayerDeviceSelected;

            // Prompt the user to select a storage device.
            if (!_wasGuideRequested)
            {
                device.PromptForDevice();
                _wasGuideRequested = true;
            }

            _deviceRequestsPending++;
        }

        void PlayerDeviceSelected(object sender, EventArgs e)
        {
            PlayerSaveDevice device = (PlayerSaveDevice)sender;

            Core.SessionManager.GetLocalPlayerByIndex(device.Player).DeviceWasSelected();

            _wasGuideRequested = false;
            _deviceRequestsPending--;

            // Right after selection, queues a save of a placeholder file for this player with no
            // callback; it goes through the normal queue.
            BeginPlayerSave("dummy", "dummy text", null, null, device.Player);
        }

        /// <summary>
        /// Maps the sending device to the player it belongs to, with no specific player for the
        /// shared device, and asks EasyStorage to prompt again rather than carry on without a
        /// device. A sender that matches none of the five devices keeps whatever PlayerToPrompt it
        /// already had.
        /// </summary>
        public void DeviceSelectorCanceled(object sender, SaveDeviceEventArgs eventArgs)
        {
            if (sender == _sharedDevice)
               eventArgs.PlayerToPrompt = null;
            else if (sender == _playerDevices[PlayerIndex.One])
                eventArgs.PlayerToPrompt = PlayerIndex.One;
            else if (sender == _playerDevices[PlayerIndex.Two])
                eventArgs.PlayerToPrompt = PlayerIndex.Two;
            else if (sender == _playerDevices[PlayerIndex.Three])
                eventArgs.PlayerToPrompt = PlayerIndex.Three;
            else if (sender == _playerDevices[PlayerIndex.Four])
                eventArgs.PlayerToPrompt = PlayerIndex.Four;

            eventArgs.Response = SaveDeviceEventResponse.Prompt;
        }        

        /// <summary>
        /// Uses the same mapping and response as DeviceSelectorCanceled; here it serves the shared
        /// device's disconnect event.
        /// </summary>
        public void DeviceDisconnected(object sender, SaveDeviceEventArgs eventArgs)
        {
            if (sender == _sharedDevice)
            {
                eventArgs.PlayerToPrompt = null;
            }
            else if (sender == _playerDevices[PlayerIndex.One])
                eventArgs.PlayerToPrompt = PlayerIndex.One;
            else if (sender == _playerDevices[PlayerIndex.Two])
                eventArgs.PlayerToPrompt = PlayerIndex.Two;
            else if (sender == _playerDevices[PlayerIndex.Three])
                eventArgs.PlayerToPrompt = PlayerIndex.Three;
            else if (sender == _playerDevices[PlayerIndex.Four])
                eventArgs.PlayerToPrompt = PlayerIndex.Four;

            eventArgs.Response = SaveDeviceEventResponse.Prompt;
        }

        /// <summary>
        /// The first sign-in creates the shared device and prompts. Later sign-ins with no prompt
        /// open simply tell that player a device was selected. While a prompt is open, the new
        /// player is reached by SharedDeviceSelected, which notifies every local player.
        /// </summary>
        public void PlayerSignedIn(PlayerIndex playerIndex)
        {
            if (_sharedDevice == null)
            {
                CreateSharedDevice();
            }
            else if (!_wasGuideRequested)
            {
                Core.SessionManager.GetLocalPlayerByIndex(playerIndex).DeviceWasSelected();
            }
        }

        public void PlayerSignedOut(PlayerIndex playerIndex)
        {
            // Only when the last local player signs out is the shared device removed; queued
            // operations are then dropped without their callbacks.
            if (Core.SessionManager.LocalPlayers.Count == 0)
            {
                Core.GameEngine.XnaComponents.Remove(_sharedDevice);
                _sharedDevice = null;               
                _fileOperations.Clear();
            }
        }

        #endregion

        #region Update Methods

        public UpdateFrequency Update(UpdateState state)
        {
            UpdateFileOperationQueue();
            UpdateDevices(state);

            return UpdateFrequency.HalfUpdate30hz;
        }

        /// <summary>
        /// Runs on each Update: finishes the current operation once its task is complete, then
        /// picks at most one new operation to start.
        /// </summary>
        void UpdateFileOperationQueue()
        {
            if (_currentFileOperation != null)
            {
                // The callback runs here, on the caller of Update, not on the thread-pool worker
                // that did the I/O.
                if (_currentWaitCallback.TaskComplete)
                {
                    _currentFileOperation.DoCallback();
                    _currentFileOperation = null;
                }
            }

            // A file operation is currently executing, or the queue is empty; nothing to do
            if (_currentFileOperation != null || _fileOperations.Count == 0)
                return;

            // With no storage, every queued operation completes at once. Saves report no error and
            // loads report no object, since PerformAction never ran.
            if (_notUsingStorageDevice)
            {
                foreach (var operation in _fileOperations)
                    operation.DoCallback();

                _fileOperations.Clear();
            }
            else
            {
                // If the next operation needs to wait for transisition to be complete
                // then we don't execute it until the transition is complete                  
                IFileOperation nextOperation = _fileOperations[0];

                // If no storage device is available for this operation, wait
                IAsyncSaveDevice fileOperationDevice = GetFileOperationDevice(nextOperation.GetDeviceType());
                // The device is looked up for the head of the queue; if it is missing or busy,
                // nothing starts this update, even for operations aimed at other devices.
                if (fileOperationDevice == null || fileOperationDevice.IsBusy)
                    return;

                // If we have exit the mainmenu go ahead and perform the next operation
                if (Core.GameStateManager.CurrentGameState == GameState.Transition && GameState.Transition.IsComplete)
                {
                    // Initiate the save
                    StartOperation(nextOperation, fileOperationDevice);
                    // During a finished transition the head starts whatever its wait flag, so
                    // delayed operations keep their queue order there.
                    _fileOperations.RemoveAt(0);
                }
                else
                {
                    // Check for any other operations that don't require requiring the main
                    // menus and do them first
                    for (int i = 0; i < _fileOperations.Count; i++)
                    {
                        // Outside a finished transition, the first operation not flagged to wait
                        // starts, and delayed ones stay queued. Example: a queue of [delayed save,
                        // load] starts the load and leaves the save at the front.
                        nextOperation = _fileOperations[i];
                        if (nextOperation.ShouldWaitForTransition())
                            continue;

                        StartOperation(nextOperation, fileOperationDevice);
                        _fileOperations.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        void StartOperation(IFileOperation fileOperation, IAsyncSaveDevice saveDevice)
        {
            _currentFileOperation = fileOperation;
            // The operation itself is the task and the device is passed as its data, which
            // PerformAction casts back to IAsyncSaveDevice.
            _currentWaitCallback = Core.GameEngine.ThreadPool.QueueTask(fileOperation, saveDevice);
        }

        void UpdateDevices(UpdateState state)
        {
            // Converts Xen's tick counts into the GameTime that the EasyStorage devices take.
            GameTime gameTime = new GameTime(TimeSpan.FromTicks(state.TotalTimeTicks), TimeSpan.FromTicks(state.DeltaTimeTicks));

            PlayerSaveDevice device = _playerDevices[PlayerIndex.One];
            if (device != null)
                device.Update(gameTime);

            device = _playerDevices[PlayerIndex.Two];
            if (device != null)
                device.Update(gameTime);

            device = _playerDevices[PlayerIndex.Three];
            if (device != null)
                device.Update(gameTime);

            device = _playerDevices[PlayerIndex.Four];
            if (device != null)
                device.Update(gameTime);

            // The shared device is updated after the four player devices; empty slots are skipped.
            if (_sharedDevice != null)
                _sharedDevice.Update(gameTime);
        }

        /// <summary>
        /// When prompts are still owed and no guide is showing, prompts the first local player
        /// without a storage device through their player device and marks a prompt as open.
        /// </summary>
        void CheckForUnselectedDevices()
        {
            if (_deviceRequestsPending > 0 && !_wasGuideRequested && !Guide.IsVisible)
            {
                // Some other MessageBox could have been presented since the SelectDevice method
                // was invoked.  If we find a player without a device, use their player PlayerSaveDevice,
                // which will also prompt for the shared device at the end if the player does not use one.
                foreach (PlayerInformation player in Core.SessionManager.LocalPlayers)
                {
                    if (!player.HasStorageDevice)
                    {
                        _playerDevices[player.PlayerIndex].PromptForDevice();
                        _wasGuideRequested = true;
                        break;
                    }
                }
            }
        }

        #endregion

        #region File Operations

        #region Queuing and Dispatching

        IAsyncSaveDevice GetFileOperationDevice(SaveDeviceType deviceType)
        {
            // A player device type uses that player's device if one exists and otherwise falls
            // back to the shared device, which may itself be null. For example, a save for player
            // Two with no player device goes to the shared device. The cast maps a player device
            // type to the PlayerIndex with the same numeric value.
            if (deviceType != SaveDeviceType.Shared && _playerDevices[(PlayerIndex)deviceType] != null)
                return _playerDevices[(PlayerIndex)deviceType];
            return _sharedDevice;
        }

        public void BeginDelayedSharedSave(string filename, object objectToSave, SaveCallback saveCallback, object tag)
        {
            SaveOperation operation = new SaveOperation(filename, objectToSave, saveCallback, tag, SaveDeviceType.Shared);
            // Delayed saves are held back until a game-state transition has completed; see
            // UpdateFileOperationQueue.
            operation.ShouldWait = true;
            _fileOperations.Add(operation);
        }


        public void BeginSharedSave(string filename, object objectToSave, SaveCallback saveCallback, object tag)
        {
            SaveOperation operation = new SaveOperation(filename, objectToSave, saveCallback, tag, SaveDeviceType.Shared);
            _fileOperations.Add(operation);
        }

        public void BeginDelayedPlayerSave(string filename, object objectToSave, SaveCallback saveCallback, object tag, PlayerIndex playerIndex)
        {
            // The player index is cast into the device type, the reverse of the cast in
            // GetFileOperationDevice and PerformAction.
            SaveOperation operation = new SaveOperation(filename, objectToSave, saveCallback, tag, (SaveDeviceType)playerIndex);
            operation.ShouldWait = true;
            _fileOperations.Add(operation);
        }

        public void BeginPlayerSave(string filename, object objectToSave, SaveCallback saveCallback, object tag, PlayerIndex playerIndex)
        {
            SaveOperation operation = new SaveOperation(filename, objectToSave, saveCallback, tag, (SaveDeviceType)playerIndex);          
            _fileOperations.Add(operation);
        }

        /// <summary>
        /// Loads are never flagged to wait, so outside a transition they can start ahead of delayed
        /// saves queued before them.
        /// </summary>
        public void BeginSharedLoad(string filename, Type objectToLoadType, LoadCallback loadCallback, object tag)
        {
            LoadOperation operation = new LoadOperation(filename, objectToLoadType, loadCallback, tag, SaveDeviceType.Shared);
            _fileOperations.Add(operation);
        }

        public void BeginPlayerLoad(string filename, Type objectToLoadType, LoadCallback loadCallback, object tag, PlayerIndex playerIndex)
        {
            LoadOperation operation = new LoadOperation(filename, objectToLoadType, loadCallback, tag, (SaveDeviceType)playerIndex);
            _fileOperations.Add(operation);
        }

        #endregion

        #region Save and Load

        public class SaveOperation : IFileOperation
        {
            /// <summary>
            /// Shared with the callback: PerformAction fills Error on the worker thread, and
            /// DoCallback hands the same object back.
            /// </summary>
            public SaveState SaveState;
            public bool ShouldWait;
            readonly SaveCallback _saveCallback;

            public SaveOperation(string filename, object objectToSave, SaveCallback saveCallback, object tag, SaveDeviceType deviceType)
            {
                SaveState = new SaveState();
                SaveState.Filename = filename;
                SaveState.SavedObject = objectToSave;
                SaveState.Tag = tag;
                SaveState.DeviceType = deviceType;

                _saveCallback = saveCallback;
            }

            /// <summary>
            /// Called by the device with an open stream; serialises the saved object by its runtime
            /// type, not a declared type.
            /// </summary>
            void OnSaveAction(Stream stream)
            {
                // Convert the object to XML data and put it in the stream
                XmlSerializer serializer = GetXmlSerializer(SaveState.SavedObject.GetType());
                serializer.Serialize(stream, SaveState.SavedObject);
            }

            public SaveDeviceType GetDeviceType()
            {
                return SaveState.DeviceType;
            }

            public bool ShouldWaitForTransition()
            {
                return ShouldWait;
            }

            /// <summary>
            /// Runs on a thread-pool worker. Player saves go to a container named from the prefix
            /// and the player's gamer tag. Any exception from the device, including serialisation
            /// errors, is stored in SaveState.Error instead of being thrown, so the task still
            /// completes.
            /// </summary>
            public void PerformAction(object data)
            {
                IAsyncSaveDevice device = (IAsyncSaveDevice)data;
                string containerName = ContainerName;

                if (SaveState.DeviceType != SaveDeviceType.Shared)
                {
                    PlayerIndex player = (PlayerIndex)SaveState.DeviceType;
                    containerName = PlayerContainerPrefix + Core.SessionManager.GetLocalPlayerByIndex(player).GamerTag;
                }
                // Cleared first so a stale error from an earlier run cannot leak into this result.
                SaveState.Error = null;
                try
                {
                    device.Save(containerName, SaveState.Filename, OnSaveAction);
                }
                catch (Exception e)
                {
                    SaveState.Error = e;
                }
            }

            public void DoCallback()
            {
                if (_saveCallback != null)
                {
                    _saveCallback(SaveState);
                }
            }
        }

        public class LoadOperation : IFileOperation
        {
            public LoadState LoadState;
            public bool ShouldWait;
            readonly LoadCallback _loadCallback;

            IAsyncSaveDevice _saveDevice;

            public LoadOperation(string filename, Type typeToLoad, LoadCallback loadCallback, object tag, SaveDeviceType deviceType)
            {
                LoadState = new LoadState();
                LoadState.Filename = filename;
                LoadState.LoadedObjectType = typeToLoad;
                LoadState.Tag = tag;
                LoadState.DeviceType = deviceType;

                _loadCallback = loadCallback;
            }

            /// <summary>
            /// Deserialisation failures are swallowed here, so a corrupt file yields a null
            /// LoadedObject while this method leaves Error unset.
            /// </summary>
            void OnLoadAction(Stream stream)
            {
                try
                {
                    // Convert the XML data into our object.
                    XmlSerializer serializer = GetXmlSerializer(LoadState.LoadedObjectType);
                    LoadState.LoadedObject = serializer.Deserialize(stream);
                }
                catch (Exception)
                {
                    LoadState.LoadedObject = null;
                }
            }

            public SaveDeviceType GetDeviceType()
            {
                return LoadState.DeviceType;
            }

            public bool ShouldWaitForTransition()
            {
                return ShouldWait;
            }

            /// <summary>
            /// Runs on a thread-pool worker with the device as data. A missing file sets a
            /// FileNotFoundException and skips loading; any other exception is stored in Error and
            /// LoadedObject is cleared.
            /// </summary>
            public void PerformAction(object data)
            {
                _saveDevice = (IAsyncSaveDevice)data;
                string containerName = ContainerName;

                if (LoadState.DeviceType != SaveDeviceType.Shared)
                {
                    PlayerIndex player = (PlayerIndex)LoadState.DeviceType;
                    containerName = PlayerContainerPrefix + Core.SessionManager.GetLocalPlayerByIndex(player).GamerTag;
                }

                try
                {
                    bool fileExists = _saveDevice.FileExists(containerName, LoadState.Filename);
                    if (!fileExists)
                    {
                        LoadState.Error = new FileNotFoundException();
                        return;
                    }

                    _saveDevice.Load(containerName, LoadState.Filename, OnLoadAction);
                }
                catch (Exception e)
                {
                    LoadState.LoadedObject = null;
                    LoadState.Error = e;
                }
            }

            public void DoCallback()
            {
                if (_loadCallback != null)
                {
                    _loadCallback(LoadState);
                }
            }
        }

        #endregion

        #endregion

        #region XmlSerializer

        /// <summary>
        /// Cache of XmlSerializers, we shouldn't need to have many of these.
        /// </summary>
        public static Dictionary<string, XmlSerializer> XmlSerializers = new Dictionary<string, XmlSerializer>();

        /// <summary>
        /// Get or create an XmlSerializer for the specified type.
        /// </summary>
        public static XmlSerializer GetXmlSerializer(Type objectType)
        {
            // Get the type name for the cache
            string typeKey = objectType.ToString();

            XmlSerializer serializer;
            // The cache is keyed by the type's name from ToString, so each type builds its
            // XmlSerializer once and later calls reuse it.
            if (!XmlSerializers.TryGetValue(typeKey, out serializer))
            {
                // Wasn't in the cache, make one
                serializer = new XmlSerializer(objectType);

                // Save it to the cache
                XmlSerializers.Add(typeKey, serializer);
            }

            return serializer;
        }

        #endregion

        #region Abstraction Methods

        /// <summary>
        /// Returns true if the specified player currently has a device selected for storage.
        /// </summary>
        /// <param name="playerIndex">Index of the player to that we want to know if they've selected a device.</param>
        /// <returns>True if the PlayerIndex storage device is available; otherwise, false.</returns>
        public bool IsPlayerDeviceAvailable(PlayerIndex playerIndex)
        {
            // True once CreatePlayerDevice has filled the slot, whether or not the player finished
            // choosing a device.
            return _playerDevices[playerIndex] != null;
        }

        /// <summary>
        /// Returns true if a storage device is currently busy, processing an operation.
        /// </summary>
        /// <returns>True if any device operation is busy, otherwise false.</returns>
        public bool IsDeviceBusy()
        {
            if (_sharedDevice != null && _sharedDevice.IsBusy)
                return true;

            // Indices 0 to 3 cast to PlayerIndex One to Four.
            for (int i = 0; i < 4; i++)
            {
                PlayerSaveDevice device = _playerDevices[(PlayerIndex)i];
                if (device != null && device.IsBusy)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if there are any pending operations that are either
        /// executing or waiting dispatch.
        /// </summary>
        public bool AreTherePendingOperations()
        {
            return _fileOperations.Count > 0 || _currentFileOperation != null;
        }

        /// <summary>
        /// Blocks execution while executing any incomplete IO.
        /// </summary>
        public void DoPendingOperations()
        {
            // Wait for any current IO to complete, and execute the callback
            if (_currentFileOperation != null)
            {
                // Blocks on the running task, then runs its callback here so the callback is not
                // lost.
                _currentWaitCallback.WaitForCompletion();
                _currentFileOperation.DoCallback();
                _currentFileOperation = null;
            }

            if (_notUsingStorageDevice)
            {
                foreach (var operation in _fileOperations)
                    operation.DoCallback();

                _fileOperations.Clear();
            }
            else
            {
                // A file operation is currently executing or the queue is empty; nothing to do
                if (_currentFileOperation != null || _fileOperations.Count == 0)
                    return;

                // Each operation is removed before it runs. One with no device is dropped without
                // a callback; the rest run one after another, each blocking until done.
                while (_fileOperations.Count > 0)
                {
                    // Dispatch the next file operation
                    IFileOperation nextOperation = _fileOperations[0];
                    _fileOperations.RemoveAt(0);

                    // If no storage device is available for this operation, skip it
                    IAsyncSaveDevice fileOperationDevice = GetFileOperationDevice(nextOperation.GetDeviceType());
                    if (fileOperationDevice == null)
                        continue;

                    // Perform IO synchronously
                    StartOperation(nextOperation, fileOperationDevice);
                    // Waiting right after StartOperation turns the thread-pool task into a
                    // blocking call.
                    _currentWaitCallback.WaitForCompletion();
                    _currentFileOperation.DoCallback();
                    _currentFileOperation = null;
                }
            }
        }
    
        /// <summary>
        /// Queue entries implement this: IAction supplies PerformAction for the worker, and these
        /// members give the callback, target device and wait-for-transition flag.
        /// </summary>
        public interface IFileOperation : IAction
        {
            void DoCallback();
            SaveDeviceType GetDeviceType();
            bool ShouldWaitForTransition();
        }

        #endregion

        #region Passed to LoadCallback

        /// <summary>
        /// Receives the LoadState after the load attempt; check Error and a null LoadedObject
        /// before using the result.
        /// </summary>
        public delegate void LoadCallback(LoadState loadState);

        #endregion

        #region Passed to SaveCallback

        /// <summary>
        /// Receives the SaveState once the save attempt finishes; Error is null when no exception
        /// was caught.
        /// </summary>
        public delegate void SaveCallback(SaveState saveState);              
      
        #endregion
    }
}

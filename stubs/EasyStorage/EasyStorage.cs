// Stand-in for the EasyStorage save library (XNA storage devices). It does the real work: when
// prompted, a device is selected (raising DeviceSelected) if its folder can be used, and Save/Load/
// FileExists write and read real files, one folder per container, below EasyStorageSettings.SaveFolder.
// With no usable folder the selector is cancelled and the player goes on without a device.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
	public enum Language
	{
		English, French, German, Italian, Japanese, Spanish
	}

	public enum SaveDeviceEventResponse
	{
		Nothing, Prompt, Force
	}

	public delegate void FileAction(Stream stream);

	public static class EasyStorageSettings
	{
		/// <summary>
		/// Where saves go: the EASYSTORAGE_FOLDER environment variable, else the user's data folder.
		/// Null or empty means no storage device can be chosen.
		/// </summary>
		public static string SaveFolder = Environment.GetEnvironmentVariable("EASYSTORAGE_FOLDER")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Puzzled");

		public static Language[] SupportedLanguages { get; private set; }

		public static void SetSupportedLanguages(params Language[] languages)
		{
			SupportedLanguages = languages;
		}
	}

	public class SaveDeviceEventArgs : EventArgs
	{
		public PlayerIndex? PlayerToPrompt { get; set; }
		public SaveDeviceEventResponse Response { get; set; }
	}

	public class SaveDevicePromptEventArgs : EventArgs
	{
		public SaveDevicePromptEventArgs(bool showDeviceSelector)
		{
			ShowDeviceSelector = showDeviceSelector;
		}

		public bool ShowDeviceSelector { get; private set; }
	}

	public interface IAsyncSaveDevice
	{
		bool IsBusy { get; }
		bool FileExists(string containerName, string fileName);
		void Save(string containerName, string fileName, FileAction saveAction);
		void Load(string containerName, string fileName, FileAction loadAction);
	}

	public abstract class SaveDevice : IGameComponent, IAsyncSaveDevice
	{
		bool _promptPending;
		string _folder;

		public event EventHandler DeviceSelected;
		public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
		public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
		public event EventHandler<SaveDevicePromptEventArgs> DeviceReselectPromptClosed;

		public bool IsBusy { get { return false; } }
		public bool IsReady { get { return _folder != null; } }

		public void Initialize()
		{
		}

		public void PromptForDevice()
		{
			_promptPending = true;
		}

		/// <summary>Answers a pending prompt: the device is selected, or the selector is cancelled.</summary>
		public void Update(GameTime gameTime)
		{
			if (!_promptPending)
				return;
			_promptPending = false;

			string folder = EasyStorageSettings.SaveFolder;
			if (!string.IsNullOrEmpty(folder))
			{
				try
				{
					Directory.CreateDirectory(folder);
					_folder = folder;
				}
				catch (Exception)
				{
				}
			}

			if (_folder != null)
			{
				if (DeviceSelected != null)
					DeviceSelected(this, EventArgs.Empty);
				return;
			}

			SaveDeviceEventArgs args = new SaveDeviceEventArgs();
			if (DeviceSelectorCanceled != null)
				DeviceSelectorCanceled(this, args);
			if (args.Response != SaveDeviceEventResponse.Nothing && DeviceReselectPromptClosed != null)
				DeviceReselectPromptClosed(this, new SaveDevicePromptEventArgs(false));
		}

		string GetPath(string containerName, string fileName)
		{
			if (_folder == null)
				throw new InvalidOperationException("No storage device is selected.");
			return Path.Combine(_folder, containerName, fileName);
		}

		public bool FileExists(string containerName, string fileName)
		{
			return File.Exists(GetPath(containerName, fileName));
		}

		public void Save(string containerName, string fileName, FileAction saveAction)
		{
			string path = GetPath(containerName, fileName);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (FileStream stream = File.Create(path))
				saveAction(stream);
		}

		public void Load(string containerName, string fileName, FileAction loadAction)
		{
			using (FileStream stream = File.OpenRead(GetPath(containerName, fileName)))
				loadAction(stream);
		}
	}

	/// <summary>A device shared by every player.</summary>
	public class SharedSaveDevice : SaveDevice
	{
	}

	/// <summary>A device chosen by one player.</summary>
	public class PlayerSaveDevice : SaveDevice
	{
		public PlayerSaveDevice(PlayerIndex player)
		{
			Player = player;
		}

		public PlayerIndex Player { get; private set; }
	}
}

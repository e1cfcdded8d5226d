using System;

namespace MMSInterop {
	/// <summary>A connection to a locator: opened and closed around each exchange, and the maker of its command object.</summary>
	public interface IMTCConnection {
		/// <summary>Progress of a file transfer, reported as the bytes in all and the bytes done.</summary>
		delegate void FileTransferProgress(int totalBytes, int currentByteCount);

		/// <summary>Opens the link; 0 is success, anything else a system error code.</summary>
		int vScan_Open();

		void vScan_Close();

		IMTCCommandVM100 CreateCommandVM100();
	}

	/// <summary>The VM100 command set of an open connection.</summary>
	public interface IMTCCommandVM100 {
		/// <summary>Sends one configuration command; 1 is success.</summary>
		uint vScan_SendCfgToLocator(ushort id, string payload);

		/// <summary>Asks the locator for a value; 0 is success.</summary>
		uint vScan_GetCfgFromLocator(ushort id, string payload, out string result);

		uint vScan_UploadSplash(string bmpPath, IMTCConnection.FileTransferProgress progress);

		/// <summary>Sends a firmware image; a failure throws MMSInteropException.</summary>
		void UploadFirmware(string imagePath, IMTCConnection.FileTransferProgress progress, bool force);
	}

	public class MMSInteropException : Exception {
		public MMSInteropException(string errorMessage) : base(errorMessage) {
			ErrorMessage = errorMessage;
		}

		public string ErrorMessage { get; }
	}
}

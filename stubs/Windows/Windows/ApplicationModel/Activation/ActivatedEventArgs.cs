// Stand-in for Windows.ApplicationModel.Activation: launch and picker continuation arguments.
using System.Collections.Generic;
using Windows.Foundation.Collections;
using Windows.Storage;

namespace Windows.ApplicationModel.Activation
{
    /// <summary>
    /// Only three of the platform's activation kinds are defined here, with the platform's numbers.
    /// </summary>
    public enum ActivationKind { Launch = 0, PickFileContinuation = 1002, PickFolderContinuation = 1004 }

    public interface IActivatedEventArgs
    {
        ActivationKind Kind { get; }
    }

    public interface IContinuationActivatedEventArgs : IActivatedEventArgs
    {
        ValueSet ContinuationData { get; }
    }

    public interface IFileOpenPickerContinuationEventArgs : IContinuationActivatedEventArgs
    {
        IReadOnlyList<StorageFile> Files { get; }
    }

    public interface IFolderPickerContinuationEventArgs : IContinuationActivatedEventArgs
    {
        StorageFolder Folder { get; }
    }

    public sealed class LaunchActivatedEventArgs : IActivatedEventArgs
    {
        public ActivationKind Kind => ActivationKind.Launch;
        public string Arguments { get; internal set; } = "";
    }

    public sealed class FileOpenPickerContinuationEventArgs : IFileOpenPickerContinuationEventArgs
    {
        public FileOpenPickerContinuationEventArgs(IReadOnlyList<StorageFile> files, ValueSet continuationData)
        {
            Files = files;
            ContinuationData = continuationData;
        }

        public ActivationKind Kind => ActivationKind.PickFileContinuation;
        public IReadOnlyList<StorageFile> Files { get; }
        public ValueSet ContinuationData { get; }
    }

    public sealed class FolderPickerContinuationEventArgs : IFolderPickerContinuationEventArgs
    {
        public FolderPickerContinuationEventArgs(StorageFolder folder, ValueSet continuationData)
        {
            Folder = folder;
            ContinuationData = continuationData;
        }

        public ActivationKind Kind => ActivationKind.PickFolderContinuation;
        public StorageFolder Folder { get; }
        public ValueSet ContinuationData { get; }
    }
}

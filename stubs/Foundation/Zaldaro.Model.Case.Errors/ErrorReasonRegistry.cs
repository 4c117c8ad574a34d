// Stand-in for Zaldaro.Model.Case.Errors.ErrorReasonRegistry, from an assembly that cannot be had here.
// The known error reasons, each with a fixed identifier; placeholders are filled from the problem's parameters.
using System;

namespace Zaldaro.Model.Case.Errors
{
    public static class ErrorReasonRegistry
    {
        public static readonly ErrorReason GenericFailure =
            new ErrorReason(new Guid("8f1e2a34-5b6c-4d7e-8f90-a1b2c3d4e501"), "An unexpected error occurred.");

        public static readonly ErrorReason ArtifactHitWritingError =
            new ErrorReason(new Guid("8f1e2a34-5b6c-4d7e-8f90-a1b2c3d4e502"), "The artifact hit could not be written to the case.");

        /// <summary>{0}: the file system's name.</summary>
        public static readonly ErrorReason FileSystemRootDirectoryFailure =
            new ErrorReason(new Guid("8f1e2a34-5b6c-4d7e-8f90-a1b2c3d4e503"), "The root directory of the file system {0} could not be read.");

        /// <summary>{0}: the file system id, {1}: the volume id, {2}: the volume name.</summary>
        public static readonly ErrorReason FileSystemOpenInfoFailure =
            new ErrorReason(new Guid("8f1e2a34-5b6c-4d7e-8f90-a1b2c3d4e504"), "The file system {0} on volume {1} ({2}) could not be opened.");

        /// <summary>{0}: the file system id, {1}: the volume id, {2}: the volume name.</summary>
        public static readonly ErrorReason FileSystemRetrievalFailure =
            new ErrorReason(new Guid("8f1e2a34-5b6c-4d7e-8f90-a1b2c3d4e505"), "The file system {0} on volume {1} ({2}) could not be retrieved.");

        /// <summary>{0}: the encryption type, {1}: the attack.</summary>
        public static readonly ErrorReason DecryptionAttackFailure =
            new ErrorReason(new Guid("8f1e2a34-5b6c-4d7e-8f90-a1b2c3d4e506"), "Decryption of the {0} encryption with the {1} attack failed.");

        public static readonly ErrorReason DecryptionSourceUnavailableFailure =
            new ErrorReason(new Guid("8f1e2a34-5b6c-4d7e-8f90-a1b2c3d4e507"), "Decryption failed because the source was unavailable.");

        public static readonly ErrorReason DecryptionIOFailure =
            new ErrorReason(new Guid("8f1e2a34-5b6c-4d7e-8f90-a1b2c3d4e508"), "Decryption failed because of an input/output error.");

        public static readonly ErrorReason DecryptionGenericFailure =
            new ErrorReason(new Guid("8f1e2a34-5b6c-4d7e-8f90-a1b2c3d4e509"), "Decryption failed.");
    }
}

/*
 * Maps an exception to an error reason from ErrorReasonRegistry, together with the strings to
 * format into it. File system and decryption exceptions get specific reasons chosen by their
 * concrete type. Anything else, including null, falls through to GenericFailure.
 */
using System;
using System.IO;
using DiscUtils.Exceptions;
using DiscUtils.Exceptions.FileSystemExceptions;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Model.Case.Errors;

namespace Zaldaro.Engine.Common.Search
{
	public sealed class ExceptionToErrorReasonConverter : IExceptionToErrorReasonConverter
	{
		public ErrorReasonWithStringFormattingParameters GetErrorReason(Exception exception)
		{
			switch (exception)
			{
				case FilesystemIOException fse:
					return GetErrorReasonForFileSystemException(fse);
				case DecryptionException de:
					return GetDecryptionErrorReason(de);
			}

			return new ErrorReasonWithStringFormattingParameters(ErrorReasonRegistry.GenericFailure);
		}

		private ErrorReasonWithStringFormattingParameters GetErrorReasonForFileSystemException(FilesystemIOException exception)
		{
			switch (exception)
			{
				case FilesystemRootDirectoryException rde:
					// Each array gives the formatting parameters in order: the file system name
					// for the root directory case, and file system id, volume id and volume name
					// for the open and retrieval cases.
					return new ErrorReasonWithStringFormattingParameters(ErrorReasonRegistry.FileSystemRootDirectoryFailure,
						new[] { rde.FileSystemName });
				case FilesystemOpenException oe:
					return new ErrorReasonWithStringFormattingParameters(ErrorReasonRegistry.FileSystemOpenInfoFailure,
						new[] { oe.FileSystemId.ToString(), oe.VolumeId, oe.VolumeName });
				case FilesystemRetrievalException re:
					return new ErrorReasonWithStringFormattingParameters(ErrorReasonRegistry.FileSystemRetrievalFailure,
						new[] { re.FileSystemId.ToString(), re.VolumeId, re.VolumeName });
			}

			// A file system exception of any other subtype still ends as GenericFailure.
			return new ErrorReasonWithStringFormattingParameters(ErrorReasonRegistry.GenericFailure);
		}

		private ErrorReasonWithStringFormattingParameters GetDecryptionErrorReason(DecryptionException de)
		{
			// A decryption context takes precedence over the inner exception; either name may be
			// null when its nested member is null, and it is passed on as null.
			if (de.DecryptionContext != null)
			{
				return new ErrorReasonWithStringFormattingParameters(ErrorReasonRegistry.DecryptionAttackFailure,
					new[] { de.DecryptionContext?.EncryptionType?.FriendlyName, de.DecryptionContext?.Attack?.FriendlyAttackTypeName });
			}

			// unable to validate password
			if (de.InnerException is SourceUnavailableException)
			{
				return new ErrorReasonWithStringFormattingParameters(ErrorReasonRegistry.DecryptionSourceUnavailableFailure);
			}

			// I/O exception occured during validation
			if (de.InnerException is IOException)
			{
				return new ErrorReasonWithStringFormattingParameters(ErrorReasonRegistry.DecryptionIOFailure);
			}

			// Reached when there is no context and the inner exception is neither kind, or is
			// null.
			return new ErrorReasonWithStringFormattingParameters(ErrorReasonRegistry.DecryptionGenericFailure);
		}
	}
}

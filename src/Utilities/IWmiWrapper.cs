/*
 * Declares a lookup of the physical drive for a given drive letter within a supplied collection of
 * drives.
 */
using DiscUtils.DriveUtilities;
using System.Collections.Generic;

namespace Zaldaro.Engine.Common.Utilities {
    public interface IWmiWrapper {
        IPhysicalDrive GetPhysicalDriveForDriveLetter( char driveLetterToFind, IReadOnlyCollection<IPhysicalDrive> drives );
    }
}

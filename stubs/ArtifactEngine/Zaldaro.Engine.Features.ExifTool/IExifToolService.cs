// Stand-in for Zaldaro.Engine.Features.ExifTool.IExifToolService, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Features.ExifTool
{
    public interface IExifToolService { }
}

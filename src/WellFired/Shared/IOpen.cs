using System.Xml.Serialization;
using UnityEngine;

namespace WellFired.Shared
{
    /// <summary>
    /// Interface for the OpenFolderToDisplayFile class.
    /// </summary>
    public interface IOpen
    {
        /// <summary>
        /// Opens a given folder / filePath.
        /// </summary>
        /// <param name="filePath">The filePath that we want to open</param>
        void OpenFolderToDisplayFile(string filePath);
    }
}

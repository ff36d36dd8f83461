using System;

namespace CreepSystem.Models
{
    /// <summary>
    /// Base of the data classes that FileHelper writes to the save folder.
    /// </summary>
    [Serializable]
    public class SaveableClass
    {
    }
}

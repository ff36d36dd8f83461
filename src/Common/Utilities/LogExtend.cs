/*
 * An empty class with no members; it holds no state and does nothing.
 */
using UnityEngine;

namespace Common.Utilities
{
    public class LogExtend
    {
    }
}

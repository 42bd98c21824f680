/*
 * An empty class in the CynoVik namespace with no members.
 */
using UnityEngine;

namespace CynoVik
{
    public class MicrophoneHelper
    {
    }
}

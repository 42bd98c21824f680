/*
 * Debug text: the scene name, then one line per page group, newest group first, since a Stack
 * enumerates from its top.
 */
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class UIScene : MonoBehaviour
{
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("SceneName = " + this.name);
        foreach (UIPageGroup group in _pageGroupStack)
        {
            sb.AppendLine(group.ToString());
        }
        return sb.ToString();
    }
}

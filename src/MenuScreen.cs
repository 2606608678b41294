/*
 * Base for menu screens: Show and Hide do nothing unless a screen overrides them.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuScreen : MonoBehaviour
{
    public virtual void Show() { }
    public virtual void Hide() { }
}

/*
 * A draggable panel that keeps all of BasePanel's behaviour, with no overrides.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatPicturePanel : BasePanel
{
}

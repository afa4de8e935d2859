/*
 * Holds references to a name tag's background transform and its icon sprite.
 */
using UnityEngine;

public class NameTagItem : MonoBehaviour {

    public Transform bg;
    public UISprite nameTag;
}

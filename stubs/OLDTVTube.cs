// Stand-in for the third-party old-TV screen effect. The effect is a renderer and is not rebuilt:
// this only holds the texture it would show as the screen's reflex.
using UnityEngine;

public class OLDTVTube : MonoBehaviour
{
    public Texture reflex;
}

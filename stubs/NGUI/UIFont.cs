// Stand-in for NGUI's UIFont: a font asset with no glyphs.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}

/*
 * Empty MonoBehaviour base that TTPopupBase derives from.
 */
using UnityEngine;

public class TTUIBase : MonoBehaviour
{
}

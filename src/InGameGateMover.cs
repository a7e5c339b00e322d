/*
 * Rolls the starting gate aside: HideGate slides the container to local x −311 over 12 seconds at
 * a linear pace, while both wheel sets spin three full turns.
 */
using DG.Tweening;
using UnityEngine;

public class InGameGateMover : MonoBehaviour 
{
    public Transform GateContainer;

    public Transform GateFrontWheels;
    public Transform GateBackWheels;


    public void HideGate ()
    {
        GateContainer.DOLocalMoveX(-311, 12f, false).SetEase(Ease.Linear);
        GateFrontWheels.DOLocalRotate(new Vector3(0, 0, -1080), 12, RotateMode.FastBeyond360).SetEase(Ease.Linear);
        GateBackWheels.DOLocalRotate(new Vector3(0, 0, -1080), 12, RotateMode.FastBeyond360).SetEase(Ease.Linear);
    }
}

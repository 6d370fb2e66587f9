/*
 * Ball controllers pass trigger hits here; subclasses override this empty handler.
 */
using UnityEngine;

public class GameLogic : MonoBehaviour
{
    public virtual void OnBallCollisonEnter(Collider other) { }
}

/*
 * Gas attached to an enemy. Once activeState is true, touching an outWall damages the wall and
 * touching self costs one life.
 */
using UnityEngine;

public class bigGas : MonoBehaviour
{
    public int damage;
    public bool activeState;
    public mainGame mg;
    private void Start()
    {
        activeState = false;
        // Requires the parent to have an enemy component, whose mg is read here.
        mg=transform.parent.GetComponent<enemy>().mg;
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (activeState)
        {
            if (other.tag == "outWall")
            {
                mg.changeBlood(0, damage);
            }
            else if (other.tag == "self")
            {
                mg.changeLife(0, 1);
            }
        }
    }
}

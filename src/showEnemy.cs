/*
 * Moves a start-screen enemy toward sg.showSelf. When it touches an object tagged "self" it is
 * knocked back and a sound plays.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class showEnemy : MonoBehaviour
{
    public float angle;
    public float moveSpeed;
    public Image face;
    public Animator anim;
    public startGame sg;

    public void activeEnemy(startGame _sg, float _angle)
    {
        sg=_sg;
        face.transform.localScale = new Vector2(1, 1);
        // The int range leaves out 100, so size runs from 0.70 to 0.99. The face's opposite scale
        // keeps the product of the parent and child scales equal on both axes.
        float size = Random.Range(70, 100) / 100f;

        transform.localScale = new Vector2(size, 1.7f - size);
        face.transform.localScale = new Vector2(1.7f - size, size);

        // Smaller enemies move faster: size 0.85 gives 100, while 0.7 gives about 121.
        moveSpeed = 100f / (size / 0.85f);

        if (transform.position.x > sg.showSelf.transform.position.x)
        {
            transform.Find("player").rotation = Quaternion.Euler(0, 180, 0);
        }
        else
        {
            transform.Find("player").rotation = Quaternion.Euler(0, 0, 0);
        }

        angle = _angle;

        anim.SetBool("walk", true);
    }

    // Update is called once per frame
    void Update()
    {
        angle = Mathf.Atan2(sg.showSelf.transform.position.y - transform.position.y, sg.showSelf.transform.position.x - transform.position.x);
        // The heading is recomputed every frame. The speed is multiplied by Screen.width/720, so
        // it is in units per second on a 720-wide screen.
        transform.position = new Vector2(transform.position.x + moveSpeed * Mathf.Cos(angle) * Time.deltaTime * Screen.width / 720, transform.position.y + moveSpeed * Mathf.Sin(angle) * Time.deltaTime * Screen.width / 720);
    }


    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "self")
        {
            // cos(π-angle) is -cos(angle) and sin(π-angle) is sin(angle), so the target is 300
            // units back along the approach path, reached in 0.1s.
            transform.DOLocalMove(new Vector2(GetComponent<RectTransform>().anchoredPosition.x +300*Mathf.Cos(-angle+Mathf.PI),GetComponent<RectTransform>().anchoredPosition.y-300*Mathf.Sin(-angle+Mathf.PI)),0.1f);
            sg.tools.playAudio("hitWall",false,0.5f);
        }
    }
}

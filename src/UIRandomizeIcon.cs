/*
 * Picks one sprite at random from sprites when the object starts and puts it on the Image of the
 * same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRandomizeIcon : MonoBehaviour
{
    public Sprite[] sprites;

    public void Start()
    {
        Image image = this.GetComponent<Image>();
        // Integer Random.Range excludes the upper bound, so any index from 0 to Length - 1 can be
        // chosen; an empty array makes the index access fail.
        Sprite sprite = sprites[Random.Range(0, sprites.Length)];
        image.sprite = sprite;
    }
}

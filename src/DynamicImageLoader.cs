/*
 * Holds an image name, a rack number and an Image reference, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class DynamicImageLoader : MonoBehaviour
{
    public string imageName;

    [SerializeField]
    private Image img;

    DataStream dataStream;
    
    public int rack;
}

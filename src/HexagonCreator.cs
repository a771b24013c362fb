using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws the visitor's profile as a filled hexagon, and the current rack's values as a second
/// outline, into a new texture shown by the Image on this object each time it is enabled.
/// </summary>
[RequireComponent(typeof(Image))]
public class HexagonCreator : MonoBehaviour
{
    [SerializeField] private Color borderColor;
    [SerializeField] private Color fillColor;
    [SerializeField] private Color rackColor;
    [SerializeField] private int size = 256;

    public int currentRack;

    void OnEnable()
    {
        Texture2D tex = new Texture2D(size, size);
        tex.SetPixels(new Color[size * size]);

        // Axes in the order emotional, altruistic, introvert, rational, selfCenteredness, extrovert.
        Settings.profile p = Settings.GetProfile();
        DrawHexagon(tex, new float[] { p.GetEmotional(), p.GetAltruistic(), p.GetIntrovert(), p.GetRational(), p.GetSelfCenteredness(), p.GetExtrovert() }, borderColor);
        tex.FloodFillBorder(size / 2, size / 2, fillColor, borderColor);

        TextParser parser = FindObjectOfType<TextParser>();
        DrawHexagon(tex, new float[] { parser.GetEmotional(currentRack), parser.GetAltruistic(currentRack), parser.GetIntrovert(currentRack),
            parser.GetRational(currentRack), parser.GetSelfCenteredness(currentRack), parser.GetExtrovert(currentRack) }, rackColor);
        tex.Apply();

        GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0f, 0f, size, size), new Vector2(0.5f, 0.5f), 100F);
    }

    /// <summary>
    /// Six axes 60 degrees apart, the first pointing up; each corner lies at value / 5 of the radius.
    /// </summary>
    private void DrawHexagon(Texture2D tex, float[] values, Color c)
    {
        float radius = size / 2 - 2;
        Vector2[] corners = new Vector2[6];
        for (int i = 0; i < 6; i++)
        {
            float angle = (90 - i * 60) * Mathf.Deg2Rad;
            float r = radius * values[i] / 5f;
            corners[i] = new Vector2(size / 2 + Mathf.Cos(angle) * r, size / 2 + Mathf.Sin(angle) * r);
        }
        for (int i = 0; i < 6; i++)
        {
            DrawLine(tex, corners[i], corners[(i + 1) % 6], c);
        }
    }

    private void DrawLine(Texture2D tex, Vector2 from, Vector2 to, Color c)
    {
        int x0 = Mathf.RoundToInt(from.x), y0 = Mathf.RoundToInt(from.y);
        int x1 = Mathf.RoundToInt(to.x), y1 = Mathf.RoundToInt(to.y);
        int dx = System.Math.Abs(x1 - x0), dy = -System.Math.Abs(y1 - y0);
        int sx = x0 < x1 ? 1 : -1, sy = y0 < y1 ? 1 : -1;
        int err = dx + dy;
        while (true)
        {
            tex.SetPixel(x0, y0, c);
            if (x0 == x1 && y0 == y1) break;
            int e2 = 2 * err;
            if (e2 >= dy) { err += dy; x0 += sx; }
            if (e2 <= dx) { err += dx; y0 += sy; }
        }
    }
}

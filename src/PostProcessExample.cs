/*
 * Applies a vignette material to the camera image, in play mode and in the editor, by binding a
 * render texture, a mask and a filter to the shader and blitting the frame through it.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]

public class PostProcessExample : MonoBehaviour
{
    public Material PostProcessMat;
    public Texture renderText;
    public Texture maskText;
    public Texture filterText;
    void Awake()
    {
        // With no material at start the component disables itself, so OnRenderImage is not called.
        if (PostProcessMat == null)
        {
            enabled = false;
        }
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        // A material cleared after Awake (in edit mode) passes the image through unchanged.
        if (PostProcessMat == null)
        {
            Graphics.Blit(src, dest);
            return;
        }

        PostProcessMat.SetTexture("_MainTex", renderText);
        PostProcessMat.SetTexture("_VignetteMask", maskText);
        PostProcessMat.SetTexture("_VignetteFilter", filterText);

        Graphics.Blit(src, dest, PostProcessMat);
    }
}

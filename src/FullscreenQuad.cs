using UnityEngine;

// A simple script that lets you draw a full screen quad
public class FullscreenQuad : MonoBehaviour
{
	private static Material m_Material;								// The material we use to... fade the screen!
	
	// A static function so you don't have to attach this to a camera
	public static void DrawFullScreenQuad(Color color, float alpha)
	{
	    DrawFullScreenQuad( color, alpha, 0.0f );
	}
	
	// A static function so you don't have to attach this to a camera
	public static void DrawFullScreenQuad(Color color, float alpha, float zoffset)
	{
		if(m_Material == null)
		{
			// Instantiated once and reused, so colour changes never alter the loaded asset.
			m_Material = Instantiate(Resources.Load("Materials/TransitionMaterial")) as Material; 
		}
		
		color.a = alpha;

		GL.PushMatrix();

	    m_Material.color = color;
	    m_Material.SetPass (0);
		
	    // Pixel coordinates, so the vertices span the screen in pixels; Push/PopMatrix restore the
	    // previous matrices.
	    GL.LoadPixelMatrix();

        GL.Viewport( new Rect( 0, 0, Screen.width, Screen.height ) );

	    GL.Begin(GL.QUADS);
	    GL.Vertex3(0, 0, zoffset);
	    GL.Vertex3(0, Screen.height, zoffset);
	    GL.Vertex3(Screen.width, Screen.height, zoffset);
	    GL.Vertex3(Screen.width, 0, zoffset);
	    GL.End();

		GL.PopMatrix();

	}
}

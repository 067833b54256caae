/*
 * Draws one hair strand as a ribbon of points, each widened into two vertices on either side of
 * the line. UVs pick a cell of a 32-column texture atlas for curl and shave looks. It can build
 * its own small mesh, but once the holder assigns shared arrays and indexOffset it writes only
 * into its slice of the merged mesh.
 */
using UnityEngine;

public class CustomLineRenderer : MonoBehaviour {
	
	public Mesh m_Mesh;
	private int[] m_Indices;
	private Vector2[] m_UVs;
	
	public CustomLineVertex[] m_Points;
	public int materialIndex;
	
	/// <summary>
	/// Static, so all strands share the material taken from the first renderer to wake.
	/// </summary>
	public static Material mat = null;
	int curlFrame = 0;
	
	public float width;
	public int indexOffset;
	public bool flipped;
	private float textureDy;

	public int vertexCount;
	
	public Vector3[] vertices;
	public Color32[] colors;
	public Vector2[] uv;
    public bool isInvisible;

	public int columns = 4;
	public int rows = 8;
	
	void Awake ()
	{
		vertexCount = SharedGameState.Instance.numberOfPointsPerHair;
		m_Points = new CustomLineVertex[vertexCount];
		for (int i = 0; i < vertexCount; i ++)
		{
			m_Points[i] = new CustomLineVertex();
		}
		GetComponent<MeshFilter>().sharedMesh = new Mesh();
		m_Mesh = GetComponent<MeshFilter>().sharedMesh;
		
		curlFrame = 0;
		
		// Spreads one atlas row height of 0.125 along the strand; with 9 points each step is
		// 0.015625.
		textureDy = 0.125f / (SharedGameState.Instance.numberOfPointsPerHair - 1);
		
		if (mat == null)
		{
			mat = GetComponent<Renderer>().sharedMaterial;
		}
	}
	
	/// <summary>
	/// Each segment's normal is its direction crossed with z, so the ribbon lies in the XY plane. A
	/// point's offset averages the previous and current normals to smooth joints, and the first
	/// point has only its own. The last point reuses the final segment's normal. Widths come from
	/// the width field, not the per-point widths.
	/// </summary>
	public void UpdateMesh()
	{
		Vector3 lastNormal = Vector3.zero;
		Vector3 currentTangent = Vector3.zero;
		Vector3 currentNormal;

		Vector3 binorm = new Vector3(0f, 0f, 1f);
		




		int i;
		float currentWidth = width;
		
		for (i = 0; i < vertexCount - 1; i ++)
		{
			currentTangent = m_Points[i + 1].position - m_Points[i].position;
			
			currentNormal = Vector3.Cross(currentTangent, binorm).normalized;
			
			Vector3 lerpedNormal = (lastNormal + currentNormal).normalized * currentWidth;
			
			vertices[i * 2 + indexOffset] = m_Points[i].position - lerpedNormal;
			vertices[(i*2)+1 + indexOffset] = m_Points[i].position + lerpedNormal;
			
			lastNormal = currentNormal;
		}

		i = vertexCount - 2;
		currentNormal = Vector3.Cross(currentTangent, binorm).normalized;
		vertices[i * 2 + 2 + indexOffset] = m_Points[i + 1].position - currentNormal * width;
		vertices[i * 2 + 3 + indexOffset] = m_Points[i + 1].position + currentNormal * width;
	}
	
	/// <summary>
	/// Sizes buffers from vertexCount. Segment k becomes triangles (2k, 2k+1, 2k+2) and (2k+1,
	/// 2k+2, 2k+3); u runs 0 to 1 along the strand and v is 0 and 1 on the two sides.
	/// </summary>
	public void SetVertexCount(int aCount)
	{
		m_Mesh.vertices = new Vector3[vertexCount * 2];
		m_Indices = new int[(vertexCount * 2) * 3];
		uv = new Vector2[vertexCount * 2];
		colors = new Color32[vertexCount * 2];
		
		int index = -1;
		int indexID = -1;
		
		for (int i = 0; i < vertexCount; i++)
		{
			if (i < vertexCount - 1)
			{
				m_Indices[++index] = ++indexID;
				m_Indices[++index] = indexID + 1;
				m_Indices[++index] = indexID + 2;
				
				m_Indices[++index] = ++indexID;
				m_Indices[++index] = indexID + 1;
				m_Indices[++index] = indexID + 2;
			}
			uv[(i * 2)] = uv[(i * 2) + 1] = new Vector2((float)i / (float) (vertexCount - 1), 0f);

			uv[(i * 2) + 1].y = 1f;
			colors[(i * 2)] = colors[(i * 2) + 1] = m_Points[i].color;

		}
            m_Mesh.SetTriangles(m_Indices, 0);
            m_Mesh.colors32 = colors;
            m_Mesh.uv = uv;

		// Takes copies back from the mesh, so these arrays start at offset 0 of the strand's own
		// mesh.
		this.vertices = m_Mesh.vertices;
		this.uv = m_Mesh.uv;
		this.colors = m_Mesh.colors32;
	}
	
	public void SetPosition(int aIndex, Vector3 aPosition)
	{	
		m_Points[aIndex].position = aPosition;
	}
	
	public void SetWidth(int aIndex, float aWidth)
	{
		m_Points[aIndex].width = aWidth;
	}
	
	public void SetColor(int aIndex, Color32 aColor)
	{
		colors[aIndex * 2 + indexOffset] = colors[aIndex * 2 + 1 + indexOffset] = m_Points[aIndex].color = aColor;
	}
	
	public void SetWidth(float aStartWidth, float aEndWidth)
	{
		for (int i = 0; i < vertexCount; i++)
		{
			m_Points[i].width = Mathf.Lerp(aStartWidth, aEndWidth, (float) i / (float) (vertexCount - 1));
		}
	}
	
	public void SetColor(Color32 aStart, Color32 aEnd)
	{
		for (int i = 0; i < vertexCount; i++)
		{
			m_Points[i].color = Color32.Lerp(aStart, aEnd, (float) i / (float) (vertexCount - 1));
			colors[i * 2 + indexOffset] = colors[i * 2 + 1 + indexOffset] = m_Points[i].color;
		}
	}

    /// <summary>
    /// With 10 points the ranges are 0 to 3, 3 to 6 and 6 to 10. In each range, lerpFrom's factor
    /// reaches exactly 1 at its last index; for 6 to 10 the factors are 0, 1/3, 2/3 and 1.
    /// </summary>
    public void SetColor(Color32 aStart, Color32 aMiddle1, Color32 aMiddle2, Color32 aEnd)
    {
        lerpFrom(aStart, aMiddle1, 0, vertexCount / 3);
        lerpFrom(aMiddle1, aMiddle2, vertexCount / 3, 2 * vertexCount / 3);
        lerpFrom(aMiddle2, aEnd, 2 * vertexCount / 3, vertexCount);
    }

    private void lerpFrom(Color32 fromColor, Color32 toColor, int startIndex, int lastIndex)
    {
        for (int i = startIndex; i < lastIndex; i++)
        {
            float factor = ((float)i - (float)startIndex) / ((float)lastIndex - (float)startIndex - 1);
            m_Points[i].color = Color32.Lerp(fromColor, toColor, factor);
            colors[i * 2 + indexOffset] = colors[i * 2 + 1 + indexOffset] = m_Points[i].color;
        }
    }
	
	/// <summary>
	/// Clamps to 0 to 127, so updateCurls only ever selects atlas rows 0 to 3.
	/// </summary>
	public void setCurlFrame(int frame)
	{
		curlFrame = frame;
		if (curlFrame < 0)
		{
			curlFrame = 0;
		}
		else if (curlFrame > 127)
		{
			curlFrame = 127;
		}

		updateCurls();
	}

    /// <summary>
    /// Invisible strands get UV 0 everywhere. Otherwise frame f uses the column from f/32 to
    /// (f+1)/32, so frame 2 spans 0.0625 to 0.09375, and flipped decides which side takes the left
    /// edge.
    /// </summary>
    public void SetShavedFrame(int frame)
    {
        if (isInvisible)
        {
            for (int i = 0; i < vertexCount; i++)
            {
                uv[(i * 2) + indexOffset] = uv[(i * 2) + indexOffset + 1] = new Vector2(0, 0);
            }
        }
        else
        {
            float u = frame * 0.03125f + 0.03125f;
            float v = 0f;

            for (int i = 0; i < vertexCount; i++)
            {

                v = i * 0.03125f / vertexCount;

                uv[(i * 2) + indexOffset] = uv[(i * 2) + indexOffset + 1] = new Vector2(u, v);

                if (flipped)
                {
                    uv[(i * 2) + indexOffset].x = u - 0.03125f;
                }
                else
                {
                    uv[(i * 2) + indexOffset + 1].x = u - 0.03125f;

                }
            }
        }
    }
	
	/// <summary>
	/// Frame 40 gives x = 8/32 = 0.25 and row 1, so y = 1 - 0.125 - 0.125 = 0.75, and V climbs from
	/// 0.75 along the strand. Rows count down from the top of the atlas.
	/// </summary>
	void updateCurls()
	{
		float x = curlFrame % 32 * 0.03125f;
		float y = 1 - curlFrame / 32 % 8 * 0.125f - 0.125f;
		for (int i = 0; i < vertexCount; i++)
		{
			Vector2 newUv = new Vector2(x, y + i * textureDy);
			uv[(i * 2) + indexOffset] = uv[(i * 2) + 1 + indexOffset] = newUv;
			
			if (flipped)
			{
				uv[(i * 2) + 1 + indexOffset].x = x + 0.03125f;
			}
			else
			{
				uv[(i * 2) + indexOffset].x = x + 0.03125f;
			}
		}
	}
}

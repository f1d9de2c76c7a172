/*
 * Holds a dynamic quad mesh whose buffers grow and shrink in fixed steps. Drawing writes quads
 * into the maximum-size MX arrays; EndDrawing takes the count used, picks a size bucket, clears
 * unused quads and copies into AX arrays of that size, rebuilding them and their triangle list
 * only when the bucket changes. DrawFinal then uploads to the mesh, clearing it and resending
 * triangles only after a rebuild. InitRenderLayer must run first.
 */
using UnityEngine;
using Ralvelia;

public class UnityRenderLayer : MonoBehaviour
{	

	public Material         material;
	protected MeshFilter  	meshFilter;
	protected MeshRenderer  meshRenderer;
	public Mesh  			mesh;

	public int				atlas_index;

	public Vector3[]        b_vertices;
	public Vector2[]        b_UVs;
	public Color[]          b_colors;
	public int[]            b_triIndices;

	public int				numTotalQuads;
	public int				quadIndex;

	public int				prevXSteps		= 0;
	public int				X_QUADS_MIN 	= 256;
	public int				X_QUADS_STEP 	= 128;
	public int				X_STEPS 		= 10;
	
	int[]		XnumQuads;
	Vector3[][] Xvertices;
	Vector2[][] XUVs;
	Color[][]	Xcolors;
	int[][]		XtriIndices;
	
	public int		MXnumQuads;
	public Vector3[] MXvertices;
	public Vector2[] MXUVs;
	public Color[]	MXcolors;
	
	public bool meshReset;

	int 		AXnumQuads;
	Vector3[] 	AXvertices;
	Vector2[] 	AXUVs;
	Color[]		AXcolors;
	int[]		AXtriIndices;

	public void InitRenderLayer ( int queue, int x_multiplier )
	{
		gameObject.AddComponent<MeshFilter>();
		gameObject.AddComponent<MeshRenderer>();
		meshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
		meshRenderer = (MeshRenderer)GetComponent(typeof(MeshRenderer));
		meshRenderer.GetComponent<Renderer>().material = material;
		meshRenderer.GetComponent<Renderer>().material.renderQueue = queue;
		mesh = meshFilter.mesh;

		// With multiplier 2 the default step becomes 256.
		X_QUADS_STEP *= x_multiplier;

		InitXArrays();
		InitializeMeshArrays();
	}
	
	public void SetTexture ( Texture new_texture )
	{
		meshRenderer.GetComponent<Renderer>().material.mainTexture = new_texture;	
		meshRenderer.GetComponent<Renderer>().material.mainTexture.mipMapBias = -0.5f;
	}
	
	public void SetLayerDepth( int depth = 0 )
	{
		gameObject.layer = depth;
	}

	public void InitializeMeshArrays()
	{
		mesh.vertices = b_vertices;
		mesh.uv = b_UVs;
		mesh.colors = b_colors;
		mesh.triangles = b_triIndices;
	}

	public void InitXArrays()
	{
		// With the defaults this is 256 + 9 * 128 = 1408 quads, or 5632 vertices.
		MXnumQuads = X_QUADS_MIN+((X_STEPS-1)*X_QUADS_STEP);
		MXvertices = new Vector3[ MXnumQuads * 4 ];
		MXUVs = new Vector2[ MXnumQuads * 4 ];
		MXcolors = new Color[ MXnumQuads * 4 ];
		
		ResetAXArrays(0);

		prevXSteps = 0;
		meshReset = true;
		
		b_vertices = AXvertices;
		b_UVs = AXUVs;
		b_colors = AXcolors;
		b_triIndices = AXtriIndices;
	}

	public void EndDrawing ( int qI )
	{
		quadIndex = qI;
		int X = 0;
		if (quadIndex  > X_QUADS_MIN)
		{
			// Ceiling division over the step: 300 quads gives (300 - 256 + 127) / 128 = 1, a
			// 384-quad bucket; it is capped at X_STEPS - 1.
			X = (quadIndex-X_QUADS_MIN+(X_QUADS_STEP-1))/(X_QUADS_STEP);
            if (X >= X_STEPS)
            {
                X = X_STEPS-1;   
            }
		}
		
		numTotalQuads = X_QUADS_MIN+(X*X_QUADS_STEP);
		// Collapses the leftover quads between quadIndex and the bucket size to the origin so
		// stale quads from earlier frames don't show; it must run before the copy.
		ZeroOutQuads();
		if (prevXSteps != X)
		{
			meshReset = true;
			ResetAXArrays( X );
		}
		else
		{
			meshReset = false;
		}
		prevXSteps = X;

		System.Array.Copy( MXvertices, AXvertices, numTotalQuads*4 );
		System.Array.Copy( MXUVs, AXUVs, numTotalQuads*4 );
		System.Array.Copy( MXcolors, AXcolors, numTotalQuads*4 );
		
		// NOW POINT OUR DRAWING TO THE APPROPRIATE ARRAY
		b_vertices = AXvertices;
		b_UVs = AXUVs;
		b_colors = AXcolors;
		b_triIndices = AXtriIndices;

	}

	public void ResetAXArrays ( int quad_steps )
	{
		quad_steps = Mathf.Min(quad_steps, X_STEPS-1);

		AXnumQuads = X_QUADS_MIN+(quad_steps*X_QUADS_STEP);
		
		AXvertices = new Vector3[ AXnumQuads * 4 ];
		AXUVs = new Vector2[ AXnumQuads * 4 ];
		AXcolors = new Color[ AXnumQuads * 4 ];
		AXtriIndices = new int[ AXnumQuads * 6 ];
		
		int pi = 0;
		int ti = 0;
		for ( int a = 0; a < AXnumQuads; a++ )
		{
			pi = (a*4);
			ti = (a*6);
			// Each quad's four vertices form two triangles: (0,1,3) and (3,1,2).
			AXtriIndices[ti] = pi;
			AXtriIndices[ti+1] = pi+1;
			AXtriIndices[ti+2] = pi+3;
			AXtriIndices[ti+3] = pi+3;
			AXtriIndices[ti+4] = pi+1;
			AXtriIndices[ti+5] = pi+2;
		}
	}

	public void ZeroOutQuads ()
	{
		int qi = 0;
		for( int i = quadIndex; i < numTotalQuads; i++ )
		{
			qi = (i*4);
			MXvertices[qi].x = 0f;
			MXvertices[qi + 1].x = 0f;
			MXvertices[qi + 2].x = 0f;
			MXvertices[qi + 3].x = 0f;
		    MXvertices[qi].y = 0f;
		    MXvertices[qi + 1].y = 0f;
		    MXvertices[qi + 2].y = 0f;
		    MXvertices[qi + 3].y = 0f;
		}
	}

	/// <summary>
	/// Clearing first drops the old triangle list, which may point past the end of a smaller new
	/// vertex array; triangles are reassigned only when the arrays were rebuilt.
	/// </summary>
	public void DrawFinal()
	{
		if (meshReset == true)
		{
			mesh.Clear();
		}
		mesh.vertices = b_vertices;
		mesh.uv = b_UVs;
		mesh.colors = b_colors;
		if (meshReset == true)
		{
			mesh.triangles = b_triIndices;
		}
	}
}

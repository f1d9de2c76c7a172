/*
 * Unity entry object that boots the game in Awake and drives it each frame. StartGame measures the
 * screen, picks texture and particle quality from ipowerful, initializes the audio layer and main
 * camera found by scene name, creates RGame, then sets up the render layers and their textures.
 * Update runs game logic, and LateUpdate has the game draw into the layers' buffers before
 * uploading them to meshes. A static list of 15 debug lines is shown on screen while debug_overlay
 * is set.
 */
using Ralvelia;
using UnityEngine;
using Camera = UnityEngine.Camera;

public class UnityManager : MonoBehaviour
{
	public static bool	 		tablet = false;

	/// <summary>
	/// 0 selects texture_low and 1 selects texture_hi for the game layers; itexture_ui does the
	/// same for the UI layers.
	/// </summary>
	public static int 			itexture			= 1;
	public static int 			itexture_ui			= 1;

	public static int 			iparticles			= 1;

	public static int			TEXTURE_MIN 		= 0;
	public static int			TEXTURE_MAX 		= 1;
	public static int			TEXTURE_MAX_UI 		= 1;

	public static string[]		debug_strings		= new string[] {string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
	public static bool			debug_overlay		= false;

    private RGame 				game;
    
    private int 				num_render_layers;
    public GameObject[]			render_layer;
    public UnityRenderLayer[]   render_layer_script;

    public Texture 				texture_hi;
    public Texture 				texture_low;

    public GameObject 			audio_layer;
    public UnityAudioLayer		audio_layer_script;

    public GameObject			main_camera;
    public UnityCamera 			camera_script;
    public Camera				overlay_camera;

    public BoxCollider			box;
    
    /// <summary>
    /// Quality tier 0 to 4; any other value leaves the static defaults of 1.
    /// </summary>
    public int					ipowerful;

    public static float			ratio;

	private void Awake () {
		StartGame();
	}
	
	void StartGame ()
	{
		// Limit framerate to 60fps ... this caps battery life and prevents phones from overheating.
		Application.targetFrameRate = 60;
		
		int memsz = SystemInfo.systemMemorySize;
		
		DebugOut("          OS: "+SystemInfo.operatingSystem);
		DebugOut("Device model: "+SystemInfo.deviceModel);
		DebugOut("Device name: "+SystemInfo.deviceName);
		DebugOut("Device type: "+SystemInfo.deviceType);

		// Screen.dpi can report 0 when unknown, so it is floored at 128.
		float dpi = Mathf.Max(128f, Screen.dpi);
		float descaled_width = (float)Screen.width;
		float descaled_height = (float)Screen.height;
		
		// Swaps so width is the longer side, making ratio at least 1 in either orientation, e.g.
		// 1080x2340 gives about 2.17.
		if (descaled_height > descaled_width)
		{
			float swapping = descaled_height;
			descaled_height = descaled_width;
			descaled_width = swapping;
		}
		
		float w = descaled_width/dpi;
		float h = descaled_height/dpi;
		
		tablet = true;
		
		ratio = descaled_width/descaled_height;

        switch(ipowerful)
        {
            case 0:
           	case 1: 
           	case 2: 
                itexture = 0; 
                itexture_ui = 0; 
                iparticles = 1; 
                break;
            case 3: 
                itexture = 0; 
                itexture_ui = 0; 
                iparticles = 2; 
                break;
            case 4: 
                itexture = 1; 
                itexture_ui = 1; 
                iparticles = 2; 
                break;
        }
				
		box = GetComponent<BoxCollider>();

	    audio_layer = GameObject.Find("AudioLayer");
	    audio_layer_script = audio_layer.GetComponent<UnityAudioLayer>();
	    // Audio is set up before RGame exists, and its game reference is assigned only later, so
	    // PlayCuePos must not run before that.
	    audio_layer_script.InitAudio();

		overlay_camera = GameObject.Find("Overlay Camera").GetComponent<Camera>();
        
		main_camera = GameObject.Find("Main Camera");
		camera_script = main_camera.GetComponent<UnityCamera>();
		// The camera needs ratio before RGame is created.
		camera_script.Init(ratio, overlay_camera);

		game = new RGame( this );
		game.Initialize();
		game.InitAtlasUVs();

        audio_layer_script.game = game;
        num_render_layers = render_layer.Length;
        for( int i = 0; i < num_render_layers; i++ )
        {
            render_layer_script[i] = render_layer[i].GetComponent<UnityRenderLayer>();
            // The first layer's growth step is doubled when iparticles is above 1; the others use
            // 1.
            render_layer_script[i].InitRenderLayer( i, (iparticles > 1)&&(i == 0)?2:1 );
        }

	    // Layers 0 and 1 take game textures and layers 2 and 3 take UI textures, so at least four
	    // render layers are needed.
	    LoadDefaultTextures();

	    game.InitDrawing();
	}

    public
    void LoadDefaultTextures ()
    {
        SetGameTextures();
        SetUITextures();
    }

    public
    void SetGameTextures ()
    {
        switch(itexture)
        {
            case 0: SetTextureURL(render_layer_script[0], 0); SetTextureURL(render_layer_script[1], 0); break;
            case 1: SetTextureURL(render_layer_script[0], 1); SetTextureURL(render_layer_script[1], 1); break;
        }
    }

    public
    void SetUITextures ()
    {
        switch(itexture_ui)
        {
            case 0: SetTextureURL(render_layer_script[2], 0); SetTextureURL(render_layer_script[3], 0); break;
            case 1: SetTextureURL(render_layer_script[2], 1); SetTextureURL(render_layer_script[3], 1); break;
        }
    }

    public
    void SetTextureURL( UnityRenderLayer url, int tex )
    {
        switch(tex)
        {
            case 0: url.SetTexture(texture_low); break;
            case 1: url.SetTexture(texture_hi); break;       
        }
    }
	
	// Update is called once per frame
	void Update ()
	{
		game.Update();
	}

	/// <summary>
	/// game.Draw fills the layers' buffers first. The huge bounds centered on the camera keep Unity
	/// from culling the meshes, whose vertices move every frame, and then DrawFinal uploads them.
	/// </summary>
	private void LateUpdate ()
	{
		game.Draw();
        for( int i = 0; i < num_render_layers; i++ )
        {	
        	render_layer_script[i].mesh.bounds = new Bounds( camera_script.cam_position , Vector3.one * 10000f );
		}
        for( int i = 0; i < num_render_layers; i++ )
        {	
        	render_layer_script[i].DrawFinal();
		}
	}
	
	//This function is called when the application is closing and is save to save gathered (user) data to PlayerPrefs
	public void OnApplicationQuit ()
	{
		game.SaveToDevice();
	}

    public void OnApplicationPause ()
    {
    	// Covers a pause that arrives before StartGame has created the game.
    	if (game != null)
    	{
        	game.MakeGamePause();
        }
    }
	
	public void OnGUI ()
	{
		if (UnityManager.debug_overlay == true)
		{
			GUI.skin.label.normal.textColor = Color.red;
	        for(int i = 0; i < UnityManager.debug_strings.Length; i++)
	        {
	            GUILayout.Label(UnityManager.debug_strings[i]);
	        }
	    }
	}

	/// <summary>
	/// Shifts every line down one, dropping the oldest, and puts the newest at index 0. While the
	/// overlay is off, messages are discarded rather than stored.
	/// </summary>
	public static void DebugOut ( string s )
	{
		if (UnityManager.debug_overlay == true)
		{
			for(int i = UnityManager.debug_strings.Length-1; i > 0 ; i--)
			{
	            UnityManager.debug_strings[i] = UnityManager.debug_strings[i-1];
	        }
	        UnityManager.debug_strings[0] = s;
	    }
	}
}

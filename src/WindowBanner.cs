/*
 * Shows a banner sprite with a close button and dimming overlays, and opens the stored page when
 * the banner is clicked. SetBanner stores the URL and texture and builds the sprite in a short
 * coroutine. Show opens the banner only once a sprite exists and adds a collider on the first show
 * so clicks register.
 */
using UnityEngine;
using System.Collections;

public class WindowBanner : MonoBehaviour {


	private SpriteRenderer RSprite;
	public float PixelToUnits;

	[HideInInspector] public Rect BannerSize;//размер баннера

	private string URL;// на какую страницу перейдем
	public GameObject ob_Close;
	private Sprite sp_Close;
	public GameObject ob_Blackout;
	public GameObject ob_Blackout2D;
	public Texture2D TextureBanner;



	public static bool OpenBanner = false;

	private BoxCollider boxCollider;

	[HideInInspector] public float amendmentPosition;
	private Vector3 StartPos;

	[HideInInspector] public string identifierBanner = string.Empty;
	private Animator animator;

	void Awake(){


		RSprite = gameObject.GetComponent<SpriteRenderer> ();

		sp_Close = ob_Close.GetComponent<SpriteRenderer> ().sprite;
		animator = gameObject.GetComponent<Animator>();

		PixieAdBanner.init (this);

	}

	// Use this for initialization
	void Start () {

		// CacheBanner decodes cached images into this texture, so it must be set before a cached
		// banner is loaded.
		CacheBanner.texture = TextureBanner;


		StartPos = transform.position;

	}
	
	// Update is called once per frame
	void Update () {

		if(OpenBanner){
			// While the banner is open, amendmentPosition shifts it horizontally from its start
			// position each frame.
			transform.position = new Vector3(StartPos.x + amendmentPosition,StartPos.y,StartPos.z);
		}

	}

	/// <summary>
	/// This overload does not set texture2d, so the sprite is built from the texture set by an
	/// earlier call.
	/// </summary>
	public void SetBanner(string url){ //baner
		URL = url;

		StartCoroutine ("PreparationForShowing");


	}

	Texture2D texture2d;
	public void SetBanner(Texture2D textur,string url, string ver){ //baner
		 URL = url;
		 texture2d = textur;

		StartCoroutine ("PreparationForShowing");


	}

	IEnumerator PreparationForShowing(){
		
		yield return new WaitForSeconds(0.02f);
		BannerSize.width = texture2d.width;
		BannerSize.height = texture2d.height;

		RSprite.sprite = Sprite.Create (texture2d, BannerSize, new Vector2 (0.5f, 0.5f), PixelToUnits);

		ob_Close.transform.localPosition = new Vector3 (RSprite.sprite.bounds.size.x / 2, RSprite.sprite.bounds.size.y / 2, -0.5f);

		if(Screen.width < BannerSize.width){
			// Scales the banner down to the screen width: sz works out to Screen.width /
			// BannerSize.width, e.g. 1080 / 1200 = 0.9.
			float sz = (1f - (BannerSize.width - Screen.width) * (1f / (BannerSize.width)));
			transform.localScale = new Vector3(sz,sz,1);
		}

		// If the close button's right edge passes the screen's right edge in world space, the
		// button moves left by half its width and up by half its height.
		if(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,0,0)).x < ob_Close.transform.position.x + sp_Close.bounds.size.x/2){

			Vector3 pos = ob_Close.transform.localPosition;
			pos.x -= sp_Close.bounds.size.x/2;
			pos.y += sp_Close.bounds.size.y/2;

			pos.z = -0.5f;

			ob_Close.transform.localPosition = pos;

		}

	}



	void OnMouseDown(){


		Close ();

		Application.OpenURL (URL);




	}



	public void Show(){
		if(RSprite.sprite != null){
			OpenBanner = true;
			amendmentPosition = 0;
			animator.SetTrigger("Show");
			RSprite.enabled = OpenBanner;
			if(boxCollider == null){
				boxCollider = gameObject.AddComponent<BoxCollider>();
			}else{
				boxCollider.enabled = OpenBanner;
			}

			
			ob_Close.SetActive(OpenBanner);
			ob_Blackout.SetActive(OpenBanner);
			ob_Blackout2D.SetActive(OpenBanner);
		}
	}

	public void Close(){
		transform.position = StartPos;
		OpenBanner = false;

		
		RSprite.enabled = OpenBanner;
		boxCollider.enabled = OpenBanner;

		ob_Close.SetActive(OpenBanner);
		ob_Blackout.SetActive(OpenBanner);
		ob_Blackout2D.SetActive(OpenBanner);
	}


}

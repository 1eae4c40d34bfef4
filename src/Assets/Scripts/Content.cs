/*
 * Each Content tile shows one launchable entry as a still image or a video, with a title and a
 * name. A SelectGame parent creates the tile and calls Init. Hovering shows a frame and an info
 * panel that follows the mouse inside the tile, and clicking asks the parent to start the entry's
 * application. The parent calls Pause and Play on every tile around a launched program, and these
 * calls only affect video tiles.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.IO;
using UnityEngine.Video;

public class Content : MonoBehaviour, IPointerEnterHandler,IPointerExitHandler, IPointerClickHandler
{
    /// <summary>
    /// Indexed by ContentType, and Init activates only the element that matches the detected type.
    /// </summary>
    public GameObject[] m_game_object = new GameObject[(int)ContentType.eMax];

    enum ContentType {
        eImage,
        eVideo,
        eMax,
    }
    private ContentType m_type;


    public Image m_image;
    public GameObject m_frame;
    public GameObject m_info;
    public RawImage m_raw_image;
    public Text m_title;
    public Text m_name;
    public VideoPlayer m_video;

    public string m_application_path;
    public SelectGame m_select_game;
    void Start()
    {
        
    }
    public bool Init(string img_path, string application_path, string title, string name)
    {
        m_select_game = transform.parent.GetComponent<SelectGame>();
        m_application_path = application_path;
        // The type is chosen from the last three characters alone, so "clip.mp4" takes the video
        // path and anything else, such as "cover.png", takes the image path.
        string ext = img_path.Substring(img_path.Length-3);
        string current_dir = System.IO.Directory.GetCurrentDirectory();
        m_title.text = title;
        m_name.text = name;

        // When the file is missing, the title and name are already shown, Init returns false, and
        // neither display element is activated.
        if (!System.IO.File.Exists(img_path)) {
            return false;
        }


        if (ext == "mp4") {
            RenderTexture texture = new RenderTexture(1920, 1080, 0);
            m_raw_image.texture = texture;
            // The URL is built from the working directory, so img_path is read as relative to it.
            m_video.url = current_dir + "\\" + img_path;
            Debug.Log(m_video.url);
            for (ushort i = 0; i < m_video.controlledAudioTrackCount; i++) {
                m_video.SetDirectAudioVolume(i, 0.2f);
            }
            m_video.targetTexture = texture;
            // Asks the player to seek to frame 1 before any Play call.
            m_video.frame = 1;
            m_type = ContentType.eVideo;
        } else {
            byte[] image = System.IO.File.ReadAllBytes(img_path);
            Texture2D texture = new Texture2D(1920, 1080);
            m_type = ContentType.eImage;
            // LoadImage replaces the 1920x1080 size with the file's own size. If loading fails,
            // the sprite is left as it was, but the image element is still activated below.
            if (texture.LoadImage(image)) {

                texture.filterMode = FilterMode.Point;
                // The pivot (0,1) is the top-left corner, and the sprite uses one pixel per unit.
                Sprite sprite = Sprite.Create(texture,
                    new Rect(0.0f, 0.0f, texture.width, texture.height),
                    new Vector2(0.0f, 1.0f), 1.0f);

                m_image.sprite = sprite;
            }
        }

        m_game_object[(int)m_type].SetActive(true);

        return true;
    }

  // Update is called once per frame
  void Update()
    {
        Vector4 pos = Input.mousePosition;
        pos.w = 1.0f;
        RectTransform rect = GetComponent<RectTransform>();
        RectTransform info_rect = m_info.GetComponent<RectTransform>();
        // The mouse position is taken into the tile's local space, clamped so the info panel's
        // right and top edges stay inside the tile, then mapped back. For example, with a tile max
        // x of 480 and a 300-wide panel, x is capped at 180.
        pos = rect.worldToLocalMatrix * pos;
        pos.x = Mathf.Min(rect.rect.max.x - info_rect.rect.width, pos.x);
        pos.y = Mathf.Min(rect.rect.max.y - info_rect.rect.height, pos.y);
        m_info.transform.position = rect.localToWorldMatrix * pos;
    }

    public void SetActive(bool f)
    {
        m_frame.SetActive(f);
        m_info.SetActive(f);

        // Restarts the Info animation from time zero on layer 0 on each enter.
        if(f)m_info.GetComponent<Animator>().Play("Info",0,0.0f);

    }

    public void Pause() {
        if (m_type == ContentType.eVideo) {
                m_video.Pause();        
        }
    }

    public void Play() {
        if (m_type == ContentType.eVideo) {
                m_video.Play();        
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The parent ignores the click while its cooldown runs or a program is still open.
        m_select_game.GameStart(this);
        Debug.Log("Click" + m_application_path);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SetActive(true);
        Debug.Log("Enter" + m_application_path);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SetActive(false);
        Debug.Log("Exit" + m_application_path);
    }
}

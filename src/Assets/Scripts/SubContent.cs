/*
 * Each SubContent is one entry in the Content2 list. Init loads its image or video, stacks it
 * vertically by index, and stores its launch path. Hovering calls Change, which hands this entry's
 * Image and index to Content2, so the preview and the launch target follow the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.IO;
using UnityEngine.Video;

public class SubContent : MonoBehaviour,IPointerEnterHandler
{
    public GameObject[] m_game_object = new GameObject[(int)ContentType.eMax];

    enum ContentType {
        eImage,
        eVideo,
        eMax,
    }
    public int m_idx;

    private ContentType m_type;


    public Image m_image;
    public Content2 m_content2;
    public RawImage m_raw_image;
    public VideoPlayer m_video;
    public string m_application_path;
    private long m_video_frame = -1;
    void Start()
    {

        

    }
    public bool Init(string img_path, string application_path, int idx, Content2 content2)
    {
        m_idx = idx;
        m_application_path = application_path;

        // Only the last three characters decide the type. The video URL is used as given, without
        // the working directory.
        if (img_path.Substring(img_path.Length-3) == "mp4") {
            RenderTexture texture = new RenderTexture(1920, 1080, 0);
            m_raw_image.texture = texture;
            m_video.targetTexture = texture;
            m_video.url = img_path;
            m_type = ContentType.eVideo;
        } else {
            var image = System.IO.File.ReadAllBytes(img_path);
            Texture2D texture = new Texture2D(1920, 1080);
            // LoadImage resizes the texture to the file's own size, and its result is not checked.
            texture.LoadImage(image);

            texture.filterMode = FilterMode.Point;
            Sprite sprite = Sprite.Create(texture,
                new Rect(0.0f, 0.0f, texture.width, texture.height),
                new Vector2(0.0f, 1.0f), 1.0f);

            m_image.sprite = sprite;

            m_type = ContentType.eImage;
        }
        {
            RectTransform rect = GetComponent<RectTransform>();

            // Entries stack downward by their own height. With a height of 120, idx 2 sits at y
            // -240.
            rect.anchoredPosition = new Vector2(0, idx * -rect.sizeDelta.y);
        }
        m_content2 = content2;


        return true;

    }


    // Update is called once per frame
    void Update()
    {

    }

    public void Change() {
        // Passes the Image component itself, so Content2 copies whatever sprite it holds at that
        // moment.
        m_content2.ChangeSubContent(m_image,m_idx);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Change();
    }
}

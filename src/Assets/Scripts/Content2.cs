/*
 * Builds a vertical list of SubContent entries from a comma-separated list file and launches the
 * selected entry's program as an external process. Hovering an entry copies its image into the
 * large preview and records its index. GameStart runs that entry and shows a black overlay and an
 * end button, and Update hides them once the process exits.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Diagnostics;
using System;


public class Content2 : MonoBehaviour
{
    /// <summary>
    /// Seconds left before another launch is accepted. GameStart sets it to 2.
    /// </summary>
    private float m_cooldown = 0.0f;
    List<SubContent> m_contens = new List<SubContent>();
    
    public string m_root_path;
    public string m_application_list_file;
    
    public int m_content_index;
    public GameObject m_contnt_prehub;
    public GameObject m_black;
    public Transform m_contens_transform;
    public GameObject m_end_button;

    public Image m_image;
    Process m_process =null;
    // Start is called before the first frame update
    void Start()
    {
        // Each non-empty line holds an image path and an application path, both relative to
        // m_root_path. i is the raw line number, so a skipped empty line still advances the index
        // passed to SubContent.
        var application_path_list = System.IO.File.ReadAllLines(m_root_path + m_application_list_file);
        for (int i = 0; i < application_path_list.Length; i++) {
            if (string.IsNullOrEmpty(application_path_list[i])) continue;
            var param = application_path_list[i].Split(',');

            var content = Instantiate(m_contnt_prehub, m_contens_transform);
            SubContent sub_content = content.GetComponent<SubContent>();
            sub_content.Init( m_root_path + param[0], m_root_path + param[1], i, this);
            m_contens.Add(sub_content);



        }

        // Selects the first entry at start, so the list must yield at least one entry.
        m_contens[0].Change();
        m_content_index = 0;
    }

    // Update is called once per frame
    void Update()
    {
        m_cooldown -= Time.deltaTime;

        // Polling HasExited here is what clears the overlay and the end button.
        if(m_process != null && m_process.HasExited) {
            m_process = null;
            m_end_button.SetActive(false);
            m_black.SetActive(false);
        }
    }

    public void ChangeSubContent(Image img,int idx) {
        m_image.sprite = img.sprite;
        m_content_index  = idx;
    }

    public void GameStart() {
        // Only one program runs at a time, and a new launch is refused for 2 seconds after the
        // previous one.
        if (m_cooldown > 0.0f || m_process !=null) return;
        var  content = m_contens[m_content_index];

        string cd = System.IO.Directory.GetCurrentDirectory();


        var ps = new Process();


        ps.StartInfo.FileName = cd + @"/" + content.m_application_path;
        var sep1 = ps.StartInfo.FileName.LastIndexOf('/');
        var sep2 = ps.StartInfo.FileName.LastIndexOf('\\');
        // The working directory is the text before the last slash of either kind. For example,
        // "C:\Arcade/games/a/a.exe" gives "C:\Arcade/games/a".
        var sep = Mathf.Max(sep1,sep2);
        ps.StartInfo.WorkingDirectory = ps.StartInfo.FileName.Substring(0, sep);

        ps.Start();
        m_process = ps;
        m_black.SetActive(true);
        m_end_button.SetActive(true);
        m_cooldown = 2.0f;
    }
    public void Quit()
    {
        // Quitting is blocked while a launched program runs.
        if (m_process != null) return;
        Application.Quit();
    }

    public void PushEnd() {

        if (m_process == null) return;
        // Kill only ends the process. Update clears the overlay on the first frame that sees
        // HasExited.
        m_process.Kill();
    }
}

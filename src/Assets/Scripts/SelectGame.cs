/*
 * Builds Content tiles from a comma-separated list file, lays them out in a two-by-two grid, and
 * launches a clicked tile's program as an external process. While the program runs, the tiles are
 * paused and un-highlighted, and a black overlay and an end button are shown. Update watches for
 * the process to exit, then hides both and resumes every tile. The cooldown and the single
 * m_process reference keep launches one at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Diagnostics;
using System;


public class SelectGame : MonoBehaviour
{
    private float m_cooldown = 0.0f;
    List<Content> m_contens = new List<Content>();
    
    public string m_root_path;
    public string m_application_list_file;
    public GameObject m_contnt_prehub;
    public GameObject m_black;
    public Transform m_contens_transform;
    public GameObject m_end_button;
    public Content m_play_content;

    Process m_process =null;
    // Start is called before the first frame update
    void Start()
    {

        var application_path_list = System.IO.File.ReadAllLines(m_root_path + m_application_list_file);
        // If the first read gives no lines, the file is read once more.
        if (application_path_list == null || application_path_list.Length == 0) {

            application_path_list = System.IO.File.ReadAllLines(m_root_path + m_application_list_file);

        }

        // These are the top-left corners of four 960x540 cells. Line i goes to positions[i], so
        // the raw line number, with blank lines counted, picks the cell.
        Vector2[] positions =
            {new Vector2(0,0),
            new Vector2(960,0),
            new Vector2(0,-540),
            new Vector2(960,-540)};
        for (int i = 0; i < application_path_list.Length; i++) {
            if (string.IsNullOrEmpty(application_path_list[i])) continue;
            var param = application_path_list[i].Split(',');

            var content= Instantiate(m_contnt_prehub, m_contens_transform);
            Content c = content.GetComponent<Content>();
            content.GetComponent<RectTransform>().localPosition = positions[i];
            // Each line needs four fields: image path, application path, title and name. Both
            // paths are prefixed with m_root_path.
            c.Init(m_root_path+param[0], m_root_path+param[1], param[2], param[3]);
            m_contens.Add(c);



        }
    }

    // Update is called once per frame
    void Update()
    {
        m_cooldown -= Time.deltaTime;

        if(m_process != null && m_process.HasExited) {
            m_process = null;
            m_end_button.SetActive(false);
            m_black.SetActive(false);
            // Resumes the video tiles that were paused at launch.
            foreach (var c in m_contens) {
                c.Play();
            }
        }
    }

    public void GameStart(Content content) {
        // A click is ignored while another program runs or within 2 seconds of the last launch.
        if (m_cooldown > 0.0f || m_process !=null) return;

        string cd = System.IO.Directory.GetCurrentDirectory();


        var ps = new Process();


        ps.StartInfo.FileName = cd + @"/" + content.m_application_path;
        var sep1 = ps.StartInfo.FileName.LastIndexOf('/');
        var sep2 = ps.StartInfo.FileName.LastIndexOf('\\');
        var sep = Mathf.Max(sep1,sep2);
        ps.StartInfo.WorkingDirectory = ps.StartInfo.FileName.Substring(0, sep);
        ps.Start();
        m_process = ps;
        m_black.SetActive(true);
        m_end_button.SetActive(true);
        m_cooldown = 2.0f;
        m_play_content = content;

        // Video playback stops and highlights are cleared while the program runs, and the clicked
        // tile is kept in m_play_content.
        foreach (var c in m_contens) {
            c.Pause();
            c.SetActive(false);
        }
    }
    public void Quit()
    {
        if (m_process != null) return;
        Application.Quit();
    }

    public void PushEnd() {

        if (m_process == null) return;
        // Update sees the exit on a later frame and restores the tiles.
        m_process.Kill();
    }
}

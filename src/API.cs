using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using BestHTTP;

/// <summary>
/// Downloads the rubrics and the videos of the catalogue and stores them in the database.
/// </summary>
public static class API
{
    private static readonly string RUBRICSURL = "https://content.video-portal.example/public/api/rubrics";
    private static readonly string VIDEOSURL = "https://content.video-portal.example/public/api/videos";

    /// <summary>
    /// The "Nuevo" tab that RubricSelector adds; it lists the videos of the NEW_ rubric.
    /// </summary>
    public const int NEWSRUBRICID = 1337;

    /// <summary>
    /// True once the reply is stored; false on a connection error or a bad reply, with the
    /// database left as it was.
    /// </summary>
    public static Action<bool> OnRefreshCompleted = (b) => { };

    private static HTTPRequest refreshRequest;

    public static void Refresh()
    {
        if (refreshRequest != null && refreshRequest.State == HTTPRequestStates.Processing)
        {
            return;
        }

        refreshRequest = Get(RUBRICSURL, (rubricsText) =>
        {
            refreshRequest = Get(VIDEOSURL, (videosText) => Store(rubricsText, videosText));
        });
    }

    private static HTTPRequest Get(string url, Action<string> onReply)
    {
        HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Get, (req, res) =>
        {
            if (res != null && req.State == HTTPRequestStates.Finished && res.StatusCode == 200)
            {
                onReply(res.DataAsText);
            }
            else
            {
                Debug.Log(req.State);
                OnRefreshCompleted(false);
            }
        });

        request.ConnectTimeout = TimeSpan.FromSeconds(8);
        request.Timeout = TimeSpan.FromSeconds(8);
        request.DisableRetry = false;
        request.DisableCache = true;
        request.Send();
        return request;
    }

    private static void Store(string rubricsText, string videosText)
    {
        List<Rubric> rubrics;
        List<Video> videos;
        try
        {
            RubricApiResponse rubricResponse = JsonUtility.FromJson<RubricApiResponse>(rubricsText);
            VideoApiResponse videoResponse = JsonUtility.FromJson<VideoApiResponse>(videosText);
            if (rubricResponse.code != 200 || videoResponse.code != 200)
            {
                OnRefreshCompleted(false);
                return;
            }
            rubrics = rubricResponse.data.data.Select(r => new Rubric(int.Parse(r.rub_id), r.rub_label, int.Parse(r.rub_cmp_order), ParseDate(r.rub_upd_date))).ToList();
            videos = ToVideos(videoResponse.data.data, rubrics);
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
        {
            Debug.Log(e.Message);
            OnRefreshCompleted(false);
            return;
        }

        // Rubrics the server no longer lists go with their pairs; every pair is written anew, and
        // a video left with no pair goes too.
        BBDD.Instance.BeginTransaction();
        Rubric.DeleteAll(Rubric.GetAll().Where(old => !rubrics.Any(r => r.Id == old.Id)).ToList());
        VideoRubricPair.DeleteAll();
        Rubric.SaveAll(rubrics);
        Video.SaveAll(videos);
        VideoRubricPair.DeleteVideosWithoutRubric();
        BBDD.Instance.Commit();

        OnRefreshCompleted(true);
    }

    private static List<Video> ToVideos(List<VideoJson> items, List<Rubric> rubrics)
    {
        List<int> newsRubrics = rubrics.Where(r => r.Label.StartsWith("NEW_")).Select(r => r.Id).ToList();
        // Next free place in each rubric, so Order follows the server's order of the videos.
        Dictionary<int, int> places = new Dictionary<int, int>();
        List<Video> videos = new List<Video>();

        foreach (VideoJson v in items)
        {
            Video video = new Video(int.Parse(v.ctt_id), v.ctt_label, ParseDate(v.ctt_upd_date), v.vod_version[0].v_url, v.ctt_image);
            video.Pairs = new List<VideoRubricPair>();
            foreach (string rub in v.ctt_rub)
            {
                int rubricId = int.Parse(rub);
                int order = places.ContainsKey(rubricId) ? places[rubricId] : 0;
                places[rubricId] = order + 1;
                video.Pairs.Add(new VideoRubricPair(video.Id, rubricId, order));
                if (newsRubrics.Contains(rubricId))
                {
                    video.Pairs.Add(new VideoRubricPair(video.Id, NEWSRUBRICID, order));
                }
            }
            videos.Add(video);
        }

        return videos;
    }

    private static DateTime ParseDate(string s)
    {
        return DateTime.Parse(s, CultureInfo.InvariantCulture);
    }
}

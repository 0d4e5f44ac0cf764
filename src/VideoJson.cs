/*
 * Serializable shapes for one video entry from the API. Scalar fields are strings, plus lists
 * ctt_rub and ctt_cover_url and vod_version, whose entries each hold a single v_url string.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class VideoVodVersionJson
{
	public string v_url;
}

[Serializable]
public class VideoJson
{
	public string ctt_id;
	public string ctt_label;
	public string ctt_upd_date;
	public string cmp_upd_date;
	public string ctt_image;
	public List<string> ctt_rub;
	public List<string> ctt_cover_url;
	public List<VideoVodVersionJson> vod_version;
}

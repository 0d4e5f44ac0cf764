/*
 * Serializable wrappers for the video API response: a data object holding the VideoJson list, plus
 * code and error integers.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class VideoApiResponse
{
	public VideoDataJson data;
	public int code;
	public int error;
}

[Serializable]
public class VideoDataJson
{
    public List<VideoJson> data;
}

using SimpleSQL;
using System.Collections.Generic;

/// <summary>
/// Links a video to a rubric with its position within that rubric; saves go through INSERT OR
/// REPLACE.
/// </summary>
public class VideoRubricPair
{
    public int VideoId { get; set; }
    public int RubricId { get; set; }
    public int Order { get; set;}

    public VideoRubricPair() { }

    public VideoRubricPair(int videoId, int rubricId, int order)
    {
        this.VideoId = videoId;
        this.RubricId = rubricId;
        this.Order = order;
    }

    public static List<VideoRubricPair> GetAll()
    {
        return BBDD.Instance.Query<VideoRubricPair>("SELECT * FROM \"VideoRubricPair\"");
    }

	/// <summary>
	/// Gets the pairs of the given song with each rubric
	/// </summary>
	public static List<VideoRubricPair> GetVideoPairs(int songId)
	{
        return BBDD.Instance.Query<VideoRubricPair>("SELECT * FROM \"VideoRubricPair\" WHERE \"VideoId\" = ?", songId);
	}

	/// <summary>
	/// Gets the pairs of the given rubric with each song
	/// </summary>
	public static List<VideoRubricPair> GetRubricPairs(int rubricId)
	{
        return BBDD.Instance.Query<VideoRubricPair>("SELECT * FROM \"VideoRubricPair\" WHERE \"RubricId\" = ?", rubricId);
	}

    public void Save()
    {
        BBDD.Instance.InsertOrUpdate(this);
    }

    public static void SaveAll(System.Collections.IEnumerable pairs)
    {
        BBDD.Instance.InsertOrUpdateAll(pairs);
    }

    /// <summary>
    /// Removes every pair for the rubric, used when a rubric is deleted.
    /// </summary>
    public static void DeleteAllWithRubric(int rubricId)
    {
        BBDD.Instance.Execute("DELETE FROM \"VideoRubricPair\" WHERE \"RubricId\" = ?", rubricId);
    }

    /// <summary>
    /// Delete a collection of pairs
    /// </summary>
    public static void DeleteAll(System.Collections.IEnumerable pairs)
    {
        // Each pair is matched on both ids; Order is ignored.
        foreach (VideoRubricPair p in pairs)
        {
            BBDD.Instance.Execute("DELETE FROM \"VideoRubricPair\" WHERE \"VideoId\" = ? AND \"RubricId\" = ?", p.VideoId, p.RubricId);            
        }
    }

    public static void DeleteAll()
    {
        BBDD.Instance.Execute("DELETE FROM \"VideoRubricPair\"");
    }

	/// <summary>
	/// Deletes every song with no associated pairs
	/// </summary>
	public static void DeleteVideosWithoutRubric()
	{
		// A video with no pair in any rubric is removed, which includes one whose pairs were just
		// deleted.
		BBDD.Instance.Execute("DELETE FROM \"Video\" WHERE \"Id\" NOT IN (SELECT \"VideoId\" FROM \"VideoRubricPair\")");
	}

	/// <summary>
	/// Deletes every pair that includes a song or rubric id that does not exist
	/// </summary>
	public static void DeletePairsWithoutVideoOrRubric()
	{
		// Clears orphan pairs whose video or rubric row no longer exists on either side.
		BBDD.Instance.Execute("DELETE FROM \"VideoRubricPair\" WHERE \"VideoId\" NOT IN (SELECT \"Id\" FROM \"Video\")OR \"RubricId\" NOT IN (SELECT \"Id\" FROM \"Rubric\")");
	}
}

/*
 * SimpleSQL-mapped video row plus static query helpers run through BBDD.Instance. Pairs is not
 * stored in the Video table: FillRubrics loads it, and Save and SaveAll write the video row and
 * then each of its pairs. The rubric queries go through VideoRubricPair; one filters by
 * membership, the other joins and sorts by the pair's Order column from the version 2 migration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleSQL;

public class Video
{
	public Video(int id, string title, DateTime updateDate, string videoUrl, string imageUrl)
	{
		this.Id = id;
		this.Title = title;
		this.UpdateDate = updateDate;
		this.VideoUrl = videoUrl;
		this.ImageUrl = imageUrl;
	}

	[PrimaryKey]
	public int Id { get; set; }
	[NotNull]
	public string Title { get; set; }
	[NotNull]
	public DateTime UpdateDate { get; set; }
	[NotNull]
	public string VideoUrl { get; set; }
	[NotNull]
	public string ImageUrl { get; set; }

	public Video() {}

    // The pairs with which this song is identified as a recommendation
    [Ignore]
    public List<VideoRubricPair> Pairs { get; set; }

    public static List<Video> GetAll()
    {
        return BBDD.Instance.Query<Video>("SELECT * FROM \"Video\"");
    }

	/// <summary>
	/// The subquery gives no defined row order; GetAllFromRubricOrdered is the sorted form.
	/// </summary>
	public static List<Video> GetAllFromRubric(int rubricId)
	{
		return BBDD.Instance.Query<Video>("SELECT * FROM \"Video\" WHERE Id IN (SELECT \"VideoId\" FROM \"VideoRubricPair\" WHERE \"RubricId\" = ?)", rubricId);
	}

	public static List<Video> GetAllFromRubricOrdered(int rubricId)
	{
		// Because of the join, a video paired twice with the same rubric appears twice.
		return BBDD.Instance.Query<Video>("SELECT \"Video\".* FROM \"Video\" INNER JOIN \"VideoRubricPair\" ON \"Video\".\"Id\" = \"VideoRubricPair\".\"VideoId\" WHERE \"VideoRubricPair\".\"RubricId\" = ? ORDER BY \"VideoRubricPair\".\"Order\" ASC", rubricId);
	}

    /// <summary>
    /// Loads all rubrics in which this song is being recommended
    /// </summary>
    public void FillRubrics()
    {
        Pairs = new List<VideoRubricPair>(BBDD.Instance.Query<VideoRubricPair>("SELECT * FROM \"VideoRubricPair\" WHERE \"VideoId\" = ?", this.Id));
    }

    /// <summary>
    /// The song with the given id
    /// </summary>
    public static Video Get(int id)
    {
        return BBDD.Instance.Get<Video>(id);
    }

    /// <summary>
    /// All the songs with the given ids
    /// </summary>
    public static List<Video> GetList(string[] ids)
    {
        var toReturn = new List<Video>();
        // An empty array skips the query and returns an empty list.
        if(ids.Length > 0)
        {
            // One "?" per id, e.g. three ids give IN (?,?,?), bound from the string array.
            toReturn = BBDD.Instance.Query<Video>("SELECT * FROM \"Video\" WHERE \"Id\" IN (" + string.Join(",", ids.Select(x => "?").ToArray()) + ")", ids);
        }

        return toReturn;
    }

	public void Save(bool replaceFav = true)
    {		
        BBDD.Instance.InsertOrUpdate(this);
        // Pairs is null unless FillRubrics ran or it was set; then only the video row is written.
        if (Pairs != null)
        {
            for (int i = 0; i < Pairs.Count; i++)
            {
                Pairs[i].Save();
            }
        }
    }

    public static void SaveAll(System.Collections.IEnumerable songs)
    {
        BBDD.Instance.InsertOrUpdateAll(songs);
        // Unlike Save, this loop reads Pairs without a null check, so each video needs a Pairs
        // list before the call.
        foreach (Video s in songs)
        {
            for (int i = 0; i < s.Pairs.Count; i++)
            {
                s.Pairs[i].Save();
            }
        }
    }

    public static void DeleteAll(List<string> ids)
    {
        // Removes the videos first and then their pairs, each statement binding one placeholder
        // per id.
        BBDD.Instance.Execute("DELETE FROM \"Video\" WHERE \"Id\" IN (" + string.Join(",", ids.Select(x => "?").ToArray()) + ")", ids.ToArray());        
        BBDD.Instance.Execute("DELETE FROM \"VideoRubricPair\" WHERE \"VideoId\" IN (" + string.Join(",", ids.Select(x => "?").ToArray()) + ")", ids.ToArray());        
    }

    public static void DeleteAll()
    {
        // Only the Video table is cleared; pairs remain until DeletePairsWithoutVideoOrRubric
        // runs.
        BBDD.Instance.Execute("DELETE FROM \"Video\"");
    }

    public static void Delete(int id)
    {
		// A Video carrying the id is passed to Delete; its pairs are not touched.
		BBDD.Instance.Delete<Video>(new Video(id, string.Empty, DateTime.Now, string.Empty, string.Empty));
    }
}

/*
 * SimpleSQL-mapped rubric row with static helpers that run queries through BBDD.Instance. Deleting
 * by id or by collection also deletes the rubric's VideoRubricPair rows. The parameterless
 * DeleteAll clears only the Rubric table.
 */
using System;
using SimpleSQL;
using System.Collections.Generic;
using System.Linq;

public class Rubric
{
	[PrimaryKey]
	public int Id { get; set; }
	[NotNull]
	public string Label { get; set; }
	[NotNull]
	public DateTime UpdateDate { get; set; }
	public int Order { get; set; }

	/// <summary>
	/// Parameterless constructor used when rows are read back from the database.
	/// </summary>
	public Rubric() {}

	public Rubric(int id, string label, int order, DateTime updateDate)
	{
		this.Id = id;
		this.Label = label;
		this.Order = order;
		this.UpdateDate = updateDate;
	}

    public static List<Rubric> GetAll()
    {
        return BBDD.Instance.Query<Rubric>("SELECT * FROM \"Rubric\"");
    }

    public static Rubric Get(int id)
    {
        bool isNew;
        return BBDD.Instance.QueryFirstRecord<Rubric>(out isNew, "SELECT * FROM \"Rubric\" WHERE \"Id\" = ?", id);
    }

    public static List<Rubric> GetList(int[] ids)
    {
        // Ids are joined into the IN list as literal integers, e.g. {3, 7} becomes IN (3,7).
        return BBDD.Instance.Query<Rubric>("SELECT * FROM \"Rubric\" WHERE \"Id\" IN (" + string.Join(",", ids.Select(x => x.ToString()).ToArray()) + ")", ids);
    }

    public void Save()
    {
        BBDD.Instance.InsertOrUpdate(this);
    }

    public static void SaveAll(System.Collections.IEnumerable rubrics)
    {
        BBDD.Instance.InsertOrUpdateAll(rubrics);
    }

    public static void Delete(int id)
    {
        // A Rubric carrying the id is passed to Delete, then that rubric's pairs are removed.
        BBDD.Instance.Delete<Rubric>(new Rubric(id, string.Empty, 0, DateTime.Now));
        VideoRubricPair.DeleteAllWithRubric(id);
    }

    public static void DeleteAll(System.Collections.IEnumerable rubrics)
    {
        foreach (Rubric r in rubrics)
        {
            BBDD.Instance.Delete<Rubric>(r);
            VideoRubricPair.DeleteAllWithRubric(r.Id);
        }        
    }

    public static void DeleteAll()
    {
        // Pairs are left in place here; VideoRubricPair.DeletePairsWithoutVideoOrRubric removes
        // rows left without a rubric.
        BBDD.Instance.Execute("DELETE FROM \"Rubric\"");
    }

    public override string ToString()
    {
		return string.Format("[Rubric: Id={0}, Label={1}, Order={2}, UpdateDate={3}]", Id, Label, Order, UpdateDate);
    }
}

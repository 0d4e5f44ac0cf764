/*
 * Adds upsert helpers to SimpleSQLManager: each object is inserted with the "or replace" modifier,
 * one row at a time.
 */
using SimpleSQL;
using UnityEngine;

public class SQLManager : SimpleSQLManager
{
    public void InsertOrUpdate(object o)
    {
        Insert(o, "or replace");
    }
    
    public void InsertOrUpdateAll(System.Collections.IEnumerable obs)
    {
        foreach(object o in obs)
        {
            InsertOrUpdate(o);
        }
    }
}

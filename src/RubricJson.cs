/*
 * Serializable shapes for the rubric API response. A response wraps a data object, which wraps the
 * rubric list, and every rubric field is kept as a string.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RubricJson
{
	public string rub_id;
	public string rub_label;
	public string rub_cmp_order;
	public string cmp_upd_date;
	public string rub_upd_date;
}

[Serializable]
public class RubricDataJson
{
	public List<RubricJson> data;
}

[Serializable]
public class RubricApiResponse
{
	public RubricDataJson data;
	public int code;
	public int error;
}

/// <summary>
/// Named list of tipoLogin records, so JSON arrays deserialize into it.
/// </summary>
[System.Serializable]
public class tiposLoginList: System.Collections.Generic.List<tipoLogin>
{
	public tiposLoginList()
	{
	}
}

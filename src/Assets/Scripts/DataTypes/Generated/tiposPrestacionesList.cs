/// <summary>
/// Named list of tipoPrestacion records, so JSON arrays deserialize into it.
/// </summary>
[System.Serializable]
public class tiposPrestacionesList: System.Collections.Generic.List<tipoPrestacion>
{
	public tiposPrestacionesList()
	{
	}
}

/// <summary>
/// Named list of tipoOrden records, so JSON arrays deserialize into it.
/// </summary>
[System.Serializable]
public class tiposOrdenesList: System.Collections.Generic.List<tipoOrden>
{
	public tiposOrdenesList()
	{
	}
}

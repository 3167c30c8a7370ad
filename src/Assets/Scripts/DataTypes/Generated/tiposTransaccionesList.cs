/// <summary>
/// Named list of tipoTransaccion records, so JSON arrays deserialize into it.
/// </summary>
[System.Serializable]
public class tiposTransaccionesList: System.Collections.Generic.List<tipoTransaccion>
{
	public tiposTransaccionesList()
	{
	}
}

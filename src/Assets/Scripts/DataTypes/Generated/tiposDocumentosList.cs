/// <summary>
/// Named list of tipoDocumento records, so JSON arrays deserialize into it.
/// </summary>
[System.Serializable]
public class tiposDocumentosList: System.Collections.Generic.List<tipoDocumento>
{
	public tiposDocumentosList()
	{
	}
}

/// <summary>
/// Named list of transaccionDocumento records, so JSON arrays deserialize into it.
/// </summary>
[System.Serializable]
public class transaccionesDocumentosList: System.Collections.Generic.List<transaccionDocumento>
{
	public transaccionesDocumentosList()
	{
	}
}

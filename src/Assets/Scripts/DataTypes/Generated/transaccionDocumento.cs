/// <summary>
/// Record linking an id and a long authorization number to a document path and two scan paths.
/// </summary>
[System.Serializable]
public class transaccionDocumento
{
	public transaccionDocumento()
	{
	}
	
	public int id { get; set; }
	public long nroAutorizacionInterno { get; set; }
	public string pathDocumento { get; set; }
	public string patharchivoscaneadofrente { get; set; }
	public string patharchivoscaneadodorso { get; set; }
}

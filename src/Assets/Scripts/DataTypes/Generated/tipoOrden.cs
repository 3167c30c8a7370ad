/// <summary>
/// Deserialized record holding a numeric id, a code and description text.
/// </summary>
[System.Serializable]
public class tipoOrden
{
	public tipoOrden()
	{
	}
	
	public int id { get; set; }
	public string codigoTipoOrden { get; set; }
	public string descripcionTipoOrden { get; set; }
}

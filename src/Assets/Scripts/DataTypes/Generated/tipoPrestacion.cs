/// <summary>
/// Deserialized record holding a numeric id, a code and description text.
/// </summary>
[System.Serializable]
public class tipoPrestacion
{
	public tipoPrestacion()
	{
	}
	
	public int id { get; set; }
	public string codigoTipoPrestacion { get; set; }
	public string descripcionTipoPrestacion { get; set; }
}

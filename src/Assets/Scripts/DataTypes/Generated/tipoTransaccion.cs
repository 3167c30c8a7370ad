/// <summary>
/// Deserialized record with numeric id, code, description text and an incremento flag.
/// </summary>
[System.Serializable]
public class tipoTransaccion
{
	public tipoTransaccion()
	{
	}
	
	public int id { get; set; }
	public string codigoTipoTransaccion { get; set; }
	public string descripcionTipoTransaccion { get; set; }
	public bool incremento { get; set; }
}

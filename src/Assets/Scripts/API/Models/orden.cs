/*
 *	Filepath: Assets/Scripts/API/Models/orden.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Uses bare int ids for entidad, both medicos, the tipos and estado, where ordenResult nests full
/// objects; only afiliado is nested here.
/// </summary>
[Serializable]
public class orden
{
    public int id { get; set; }
    public int idEntidad { get; set; }
    public int idMedicoPrescriptor { get; set; }
    public int idMedicoEfector { get; set; }
    public afiliado afiliado { get; set; }
    public int idTipoTransaccion { get; set; }
    public int idEstado { get; set; }
    public int idTipoOrden { get; set; }
    public string nroPreautorizacion { get; set; }
    public bool exportada { get; set; }
    public char? gravada { get; set; }
    public string revisarObservaciones { get; set; }
    /// <summary>
    /// A public field, not a property like the members above, so reflection over properties alone
    /// skips it.
    /// </summary>
    public ordenDetailList ordenDetail;
}

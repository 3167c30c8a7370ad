/*
 *	Filepath: Assets/Scripts/API/Models/afiliado.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Flat record with nested provincia, tipoDocumento, obraSocial and planObraSocial objects; every
/// other string, dates included, is kept as text and is not parsed or checked here.
/// </summary>
[Serializable]
public class afiliado
{
    public int id { get; set; }
    public string nombre { get; set; }
    public string apellido { get; set; }
    public string direccion { get; set; }
    public string codigoPostal { get; set; }
    public string ciudad { get; set; }
    public provincia provincia { get; set; }
    public string telefono { get; set; }
    public string email { get; set; }
    public string cuil { get; set; }
    public string fechaNacimiento { get; set; }
    /// <summary>
    /// Nullable, so an absent value stays null rather than the '\0' a plain char would default to.
    /// </summary>
    public char? sexo { get; set; }
    /// <summary>
    /// Same type as the containing record, so records can nest in a chain; a null titular ends the
    /// chain.
    /// </summary>
    public afiliado titular { get; set; }
    public tipoDocumento tipoDocumento { get; set; }
    public string numeroDocumento { get; set; }
    public bool activo { get; set; }
    public obraSocial obraSocial { get; set; }
    public planObraSocial planObraSocial { get; set; }
    public string vigenciaDesde { get; set; }
    public string vigenciaHasta { get; set; }
    public string credencial { get; set; }
    public string csc { get; set; }
    public string nroOrden { get; set; }
}

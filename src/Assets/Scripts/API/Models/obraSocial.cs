/*
 *	Filepath: Assets/Scripts/API/Models/obraSocial.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Holds onlineUser, onlinePassword, onlineToken and pluginUrl as plain strings beside the contact
/// strings.
/// </summary>
[Serializable]
public class obraSocial
{
    /// <summary>
    /// new obraSocial(2) yields id 2, with other members null and gravada '\0'.
    /// </summary>
    public obraSocial(int idObraSocial) { this.id = idObraSocial; }
    public obraSocial() { }

    public int id { get; set; }
    public string cuit { get; set; }
    public string nombre { get; set; }
    public string direccion { get; set; }
    public string codigoPostal { get; set; }
    public string ciudad { get; set; }
    public provincia provincia { get; set; }
    public string telefono { get; set; }
    public string contacto { get; set; }
    public string email { get; set; }
    public string onlineUser { get; set; }
    public string onlinePassword { get; set; }
    public string onlineToken { get; set; }
    public string pluginUrl { get; set; }
    public string urlImagen { get; set; }
    public char? tipoAutorizacion { get; set; }
    public string codigoObraSocial { get; set; }
    /// <summary>
    /// A non-nullable char, so when never set it holds '\0', not null; orden and ordenResult use
    /// char? and ordenExport uses a bool for their gravada members.
    /// </summary>
    public char gravada { get; set; }
}

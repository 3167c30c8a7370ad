/*
 *	Filepath: Assets/Scripts/API/Models/entidad.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Nests provincia and tipoPersona objects; every other member besides id is a string.
/// </summary>
[Serializable]
public class entidad
{
    /// <summary>
    /// new entidad(7) gives id 7 and leaves every other member null.
    /// </summary>
    public entidad(int idEntidad) { this.id = idEntidad; }
    /// <summary>
    /// Restores the parameterless constructor that declaring the int one removes; deserializers and
    /// object initializers rely on it.
    /// </summary>
    public entidad() { }

    public int id { get; set; }
    public string cuit { get; set; }
    public string razonSocial { get; set; }
    public string direccion { get; set; }
    public string codigoPostal { get; set; }
    public string ciudad { get; set; }
    public provincia provincia { get; set; }
    public string telefono { get; set; }
    public string contacto { get; set; }
    public string email { get; set; }
    public string urlImagen { get; set; }
    public tipoPersona tipoPersona { get; set; }
    public string codigoEntidad { get; set; }
}

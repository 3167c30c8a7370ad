/*
 *	Filepath: Assets/Scripts/API/Models/medico.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Nests provincia, tipoMatricula, tipoDocumento and especialidad objects; activo defaults to false
/// when never set.
/// </summary>
[Serializable]
public class medico
{
    /// <summary>
    /// new medico(12) yields id 12, with all strings and nested objects null and activo false.
    /// </summary>
    public medico(int idMedico) { this.id = idMedico; }
    /// <summary>
    /// Needed because declaring the int constructor removes the implicit parameterless one, which
    /// deserializers and object initializers call.
    /// </summary>
    public medico() { }

    public int id { get; set; }
    public string cuit { get; set; }
    public string nombre { get; set; }
    public string apellido { get; set; }
    public string direccion { get; set; }
    public string codigoPostal { get; set; }
    public string ciudad { get; set; }
    public provincia provincia { get; set; }
    public string telefono { get; set; }
    public string email { get; set; }
    public tipoMatricula tipoMatricula { get; set; }
    public string numeroMatricula { get; set; }
    public tipoDocumento tipoDocumento { get; set; }
    public string numeroDocumento { get; set; }
    public especialidad especialidad { get; set; }
    public string urlImagen { get; set; }
    public bool activo { get; set; }

}

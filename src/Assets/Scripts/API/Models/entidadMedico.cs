/*
 *	Filepath: Assets/Scripts/API/Models/entidadMedico.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Joins one entidad and one medico as full nested objects under its own id.
/// </summary>
[Serializable]
public class entidadMedico
{
    public int id { get; set; }
    public entidad entidad { get; set; }
    public medico medico { get; set; }
}

/*
 *	Filepath: Assets/Scripts/API/Models/detalleExportacionObraSocial.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Holds a full obraSocial object where detalleExportacionObraSocialRequest carries only
/// idObraSocial; cantidadOrdenes is an int count.
/// </summary>
[Serializable]
public class detalleExportacionObraSocial
{
    public int id { get; set; }
    public int idExportacion { get; set; }
    public obraSocial obraSocial { get; set; }
    public int cantidadOrdenes { get; set; }
}

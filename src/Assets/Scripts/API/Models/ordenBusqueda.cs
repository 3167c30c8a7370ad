/*
 *	Filepath: Assets/Scripts/API/Models/ordenBusqueda.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Filter set with string dates and order-number bounds plus int ids; every int member stays 0 when
/// not set.
/// </summary>
[Serializable]
public class ordenBusqueda
{
    public string fechaDesde { get; set; }
    public string fechaHasta { get; set; }
    public int idEstadoTransaccion { get; set; }
    public int idEntidad { get; set; }
    public int idMedicoEfector { get; set; }
    public int idObraSocial { get; set; }
    /// <summary>
    /// Strings here, whereas exportacion keeps ordenDesde and ordenHasta as long.
    /// </summary>
    public string nroOrdenDesde { get; set; }
    public string nroOrdenHasta { get; set; }
    public int paginaActual { get; set; }
}

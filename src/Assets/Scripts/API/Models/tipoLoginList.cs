/*
 *	Filepath: Assets/Scripts/API/Models/tipoLoginList.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;
using System.Collections.Generic;


/// <summary>
/// Adds no members; it only names List&lt;tipoLogin&gt; as its own type.
/// </summary>
[Serializable]
public class tipoLoginList: List<tipoLogin> {}

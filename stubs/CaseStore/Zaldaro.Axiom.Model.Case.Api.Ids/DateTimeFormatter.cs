// Stand-in for Zaldaro.Axiom.Model.Case.Api.Ids.DateTimeFormatter, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.Ids
{
    public class DateTimeFormatter { }
}

using System.Collections.Generic;

namespace Belveza.Parsers.Expressions
{
    /// <summary>
    /// Named parameters of expressions. Filled by SysEnvironment.
    /// </summary>
    public class ExpressionDictionary : Dictionary<string, object>
    {
    }
}

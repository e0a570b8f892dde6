using System.Collections.Generic;

namespace Belveza.Parsers.Expressions
{
    /// <summary>
    /// Named parameters of expressions. Filled by SysEnvironment (issue 6: FTP4ELOConfig: File menu exports, import of jobs, and documentation).
    /// </summary>
    public class ExpressionDictionary : Dictionary<string, object>
    {
    }
}

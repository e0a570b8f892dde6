using Belveza.Parsers.Expressions;
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// The named parameters that the product's expressions can use. Placeholder until issue 6: FTP4ELOConfig: File menu exports, import of jobs, and documentation.
    /// </summary>
    public class SysEnvironment
    {
        public static SysEnvironment GetInstance()
        {
            throw new NotImplementedException("issue 6: FTP4ELOConfig: File menu exports, import of jobs, and documentation");
        }

        public ExpressionDictionary CompileParameters()
        {
            throw new NotImplementedException("issue 6: FTP4ELOConfig: File menu exports, import of jobs, and documentation");
        }
    }
}

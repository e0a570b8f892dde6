using Belveza.Parsers.Expressions;
using System;
using System.Collections;
using System.Reflection;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// The named parameters that the product's expressions can use: "env." and the name of each environment variable, "sys." and the name of each of the program's paths.
    /// </summary>
    public class SysEnvironment
    {
        private static readonly SysEnvironment s_instance = new SysEnvironment();

        public static SysEnvironment GetInstance()
        {
            return s_instance;
        }

        public ExpressionDictionary CompileParameters()
        {
            ExpressionDictionary parameters = new ExpressionDictionary();
            foreach (DictionaryEntry variable in Environment.GetEnvironmentVariables())
                parameters["env." + variable.Key] = variable.Value;

            foreach (PropertyInfo property in typeof(Ftp4EloGlobals).GetProperties(BindingFlags.Public | BindingFlags.Static))
                parameters["sys." + property.Name] = property.GetValue(null);

            ServerConfig config = ServerConfig.GetInstance();
            if (config != null)
                parameters["sys.ServerConfigFile"] = config.FileName;
            parameters["sys.MachineName"] = Environment.MachineName;
            parameters["sys.UserName"] = Environment.UserName;
            return parameters;
        }
    }
}

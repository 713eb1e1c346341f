/*
 * Fills text templates by replacing placeholders written as $name# with supplied values.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace IMSClient.Utilities
{
    public class CLTemplate
    {
        public static string VARSTARTCODE = "$";
        public static string VARENDCODE = "#";

        internal static string replaceVar(string content, string var, string value)
        {
            var cont = content;
            if (content == null || content.Length == 0)
                return content;
            try
            {
                // Replaces every $var# with the trimmed value: var "COD", value " A1 " turns "Lot
                // $COD#" into "Lot A1". A null value removes the placeholder.
                cont = content.Replace(VARSTARTCODE + var + VARENDCODE, value?.Trim());
            }
            catch
            {

            }
            return cont;
        }

        internal static string replaceVars(string content, Dictionary<string, object> vars)
        {
            // Unlike replaceVar, null or empty content yields an empty string; each value is
            // converted with ToString and trimmed, null becoming empty.
            if (content == null || content.Length == 0)
                return "";
            foreach (KeyValuePair<string, object> var in vars)
            {
                StringBuilder value = new StringBuilder(var.Value==null?"":var.Value.ToString().Trim());
                
                if (var.Key != null)
                    content = replaceVar(content, var.Key.ToString(), value.ToString());   
            }            
            return content;
        }   
    }
}

// Stand-in for the MSScriptControl COM component (Microsoft Script Control), which has no
// counterpart outside Windows. It evaluates the arithmetic formulas that Expression_Process
// sends, handing them to System.Data.DataTable.Compute.
using System.Data;

namespace MSScriptControl
{
    public class ScriptControl
    {
        public string Language { get; set; }

        public object Eval(string Expression)
        {
            return new DataTable().Compute(Expression, "");
        }
    }
}

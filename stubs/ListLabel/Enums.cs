// Stand-in for List & Label 14's enumerations (combit.ListLabel14): the values the program passes.
namespace combit.ListLabel14 {
    /// <summary>Kind of report project: labels print one record a label, lists print rows.</summary>
    public enum LlProject {
        List,
        Label
    }

    /// <summary>Normal prints straight away, Preview shows the result in a window.</summary>
    public enum LlPrintMode {
        Normal,
        Preview
    }

    /// <summary>The progress box shown while a job runs.</summary>
    public enum LlBoxType {
        NormalWait
    }

    /// <summary>Options that LlPrintGetOptionString reads; Export is the job's target.</summary>
    public enum LlPrintOptionString {
        Export
    }

    /// <summary>Where a project parameter is kept; Local means for this job only.</summary>
    public enum LlProjectParameterFlag {
        Local
    }
}

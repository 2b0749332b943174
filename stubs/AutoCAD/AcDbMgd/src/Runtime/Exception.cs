// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's Runtime.Exception and ErrorStatus: the error the host throws, with its status.
namespace Autodesk.AutoCAD.Runtime
{
    public enum ErrorStatus
    {
        OK = 0,
        NotImplementedYet,
        NotApplicable,
        InvalidInput,
        InvalidIndex,
        InvalidKey,
        KeyNotFound,
        DuplicateKey,
        DuplicateRecordName,
        NullObjectId,
        NullObjectPointer,
        WasErased,
        WasOpenForWrite,
        WasOpenForRead,
        NotOpenForWrite,
        NotOpenForRead,
        NotInDatabase,
        AlreadyInDb,
        NoDatabase,
        WrongDatabase,
        WrongObjectType,
        NoActiveTransactions,
        FileNotFound,
        FilerError,
        CannotBeErasedByCaller,
        DegenerateGeometry,
        UserBreak,
        InvalidExtents,
        NotThatKindOfClass,
        UnknownHandle,
        NotTopTransaction,
        UndefinedLineType,
        EndOfFile,
    }

    public class Exception : System.Exception
    {
        public Exception() : this(ErrorStatus.OK) { }

        public Exception(ErrorStatus errorStatus) : base("e" + errorStatus)
        {
            ErrorStatus = errorStatus;
        }

        public Exception(ErrorStatus errorStatus, string message) : base(message)
        {
            ErrorStatus = errorStatus;
        }

        public ErrorStatus ErrorStatus { get; }
    }
}

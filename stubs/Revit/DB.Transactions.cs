// Stands in for Revit's API (RevitAPI.dll): transactions, failure handling (preprocessors, FailuresAccessor,
// FailuresProcessing event) and the DB events, written from the add-in's calls. A transaction keeps a journal
// of undo steps (elements created and deleted, paint, parameter values); rolling back runs it backwards.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB
{
    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed }
    public enum FailureProcessingResult { Continue, ProceedWithCommit, ProceedWithRollBack }
    public enum FailureSeverity { None, Warning, Error }

    public partial class FailureHandlingOptions
    {
        private IFailuresPreprocessor preprocessor;
        private bool clearAfterRollback;
        internal FailureHandlingOptions Copy() => (FailureHandlingOptions)MemberwiseClone();
        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor p) { preprocessor = p; return this; }
        public IFailuresPreprocessor GetFailuresPreprocessor() => preprocessor;
        public FailureHandlingOptions SetClearAfterRollback(bool v) { clearAfterRollback = v; return this; }
    }

    public partial interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public partial class FailureDefinitionId
    {
        internal readonly FailureSeverity severity;
        internal readonly string description;
        internal FailureDefinitionId(Guid guid, FailureSeverity s, string text) { Guid = guid; severity = s; description = text; }
        public Guid Guid { get; }
        public override bool Equals(object o) => o is FailureDefinitionId f && f.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
        public static bool operator ==(FailureDefinitionId a, FailureDefinitionId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(FailureDefinitionId a, FailureDefinitionId b) => !(a == b);
    }

    public static partial class BuiltInFailures
    {
        public static partial class JoinElementsFailures
        {
            public static FailureDefinitionId JoiningDisjoint { get; } = new FailureDefinitionId(new Guid("5ea2b7b1-07a2-4a9f-9a8e-0f6b4c1d2e01"), FailureSeverity.Error, "The elements cannot be joined: they do not intersect.");
            public static FailureDefinitionId JoiningDisjointWarn { get; } = new FailureDefinitionId(new Guid("5ea2b7b1-07a2-4a9f-9a8e-0f6b4c1d2e02"), FailureSeverity.Warning, "Joined elements do not intersect.");
        }
    }

    public partial class FailureMessageKey
    {
        internal FailureMessageKey(int n) { Number = n; }
        internal int Number { get; }
    }

    public partial class FailureMessage
    {
        internal readonly List<ElementId> failing = new List<ElementId>();
        public FailureMessage(FailureDefinitionId id) { Id = id; Severity = id.severity; }
        internal FailureDefinitionId Id { get; }
        internal FailureSeverity Severity { get; set; }
        public string GetDescriptionText() => Id.description;
        public FailureMessage SetFailingElements(ICollection<ElementId> ids) { failing.AddRange(ids); return this; }
    }

    public partial class FailureMessageAccessor
    {
        internal readonly FailureMessage message;
        internal FailureMessageAccessor(FailureMessage m) { message = m; }
        public FailureDefinitionId GetFailureDefinitionId() => message.Id;
        public string GetDescriptionText() => message.GetDescriptionText();
    }

    public partial class FailuresAccessor
    {
        private readonly Document doc;
        private readonly Transaction transaction;
        internal readonly List<FailureMessage> messages;
        internal bool rollBackRequested;
        internal FailuresAccessor(Document d, Transaction t, List<FailureMessage> m) { doc = d; transaction = t; messages = m; }
        public IList<FailureMessageAccessor> GetFailureMessages() => messages.Select(m => new FailureMessageAccessor(m)).ToList();
        public FailureSeverity GetSeverity() => messages.Count == 0 ? FailureSeverity.None : messages.Max(m => m.Severity);
        public void DeleteAllWarnings() => messages.RemoveAll(m => m.Severity == FailureSeverity.Warning);
        public FailureHandlingOptions GetFailureHandlingOptions() => transaction.GetFailureHandlingOptions();
        public void SetFailureHandlingOptions(FailureHandlingOptions o) => transaction.SetFailureHandlingOptions(o);
    }

    public partial class Transaction : IDisposable
    {
        internal readonly List<Action> journal = new List<Action>();
        private readonly Document doc;
        private string name;
        private TransactionStatus status = TransactionStatus.Uninitialized;
        private FailureHandlingOptions options = new FailureHandlingOptions();
        public Transaction(Document document, string name) { doc = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("document"); this.name = name; }
        public TransactionStatus GetStatus() => status;
        public bool HasStarted() => status != TransactionStatus.Uninitialized;
        public FailureHandlingOptions GetFailureHandlingOptions() => options.Copy();
        public void SetFailureHandlingOptions(FailureHandlingOptions o) => options = o.Copy();

        public TransactionStatus Start()
        {
            if (HasStarted()) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has already been started.");
            if (string.IsNullOrEmpty(name)) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has no name.");
            if (doc.transaction != null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("Starting a new transaction is not permitted: another transaction is open in the document.");
            doc.transaction = this;
            doc.failures.Clear();
            return status = TransactionStatus.Started;
        }

        public TransactionStatus Commit() => Commit(options);
        public TransactionStatus Commit(FailureHandlingOptions o)
        {
            if (status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started or has already ended.");
            options = o.Copy();
            var accessor = new FailuresAccessor(doc, this, doc.failures.ToList());
            var result = FailureProcessingResult.Continue;
            if (accessor.messages.Count > 0)
            {
                var pre = options.GetFailuresPreprocessor();
                if (pre != null) result = pre.PreprocessFailures(accessor);
                if (result != FailureProcessingResult.ProceedWithRollBack && !accessor.rollBackRequested && accessor.messages.Count > 0)
                {
                    var args = new FailuresProcessingEventArgs(accessor);
                    doc.Application?.RaiseFailuresProcessing(args);
                    if (args.GetProcessingResult() == FailureProcessingResult.ProceedWithRollBack) result = FailureProcessingResult.ProceedWithRollBack;
                }
            }
            if (result == FailureProcessingResult.ProceedWithRollBack || accessor.rollBackRequested || accessor.GetSeverity() >= FailureSeverity.Error)
            {
                Undo();
                return status = TransactionStatus.RolledBack;
            }
            End();
            return status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack() => RollBack(options);
        public TransactionStatus RollBack(FailureHandlingOptions o)
        {
            if (status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started or has already ended.");
            options = o.Copy();
            Undo();
            return status = TransactionStatus.RolledBack;
        }
        private void Undo() { Document.Undo(doc, journal, 0); End(); }
        private void End() { doc.transaction = null; doc.failures.Clear(); }
        public void Dispose() { if (status == TransactionStatus.Started) RollBack(); }
    }

    public partial class Document
    {
        internal void Journal(Action undo) => transaction?.journal.Add(undo);
        internal static void Undo(Document doc, List<Action> journal, int mark)
        {
            for (int i = journal.Count - 1; i >= mark; i--) journal[i]();
            journal.RemoveRange(mark, journal.Count - mark);
        }
    }
}

namespace Autodesk.Revit.DB.Events
{
    public partial class FailuresProcessingEventArgs : EventArgs
    {
        private readonly FailuresAccessor accessor;
        private FailureProcessingResult result = FailureProcessingResult.Continue;
        internal FailuresProcessingEventArgs(FailuresAccessor a) { accessor = a; }
        public FailuresAccessor GetFailuresAccessor() => accessor;
        public FailureProcessingResult GetProcessingResult() => result;
        public void SetProcessingResult(FailureProcessingResult r) => result = r;
    }

    public partial class DocumentOpenedEventArgs : EventArgs
    {
        internal DocumentOpenedEventArgs(Document d) { Document = d; }
        public Document Document { get; }
    }
}

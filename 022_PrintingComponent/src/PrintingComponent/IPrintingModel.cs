/*
 * Contract for a disposable model that builds and rebuilds a document list from a pattern.
 */
using System;
using System.Collections.Generic;

namespace PrintingComponent
{
    public interface IPrintingModel : IDisposable
    {
        void Initialize(String pattern);

        List<String> Documents { get; }
        void Reset( String pattern );
    }
}

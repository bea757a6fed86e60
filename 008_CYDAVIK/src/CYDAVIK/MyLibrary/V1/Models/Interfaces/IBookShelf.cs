/*
 * Pooled scroll rect data model for a shelf: category key, label, rollover audio path and a book
 * list provider. It is populated either from a category payload or from a list of book payloads.
 */
using System.Collections.Generic;
using CYDAVIK.MyLibrary.V1.DataProviders.Interfaces;
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;

namespace CYDAVIK.MyLibrary.V1.Models.Interfaces
{
    public interface IBookShelf : IPooledScrollRectDataModel
    {
        string CategoryKey { get; }
        string Label { get; }
        string RolloverAudioPath { get; }
        IListDataProvider<IBook> Books { get; }

        void Populate(ICategoryInfo payload);
        void Populate(List<IBookInfo> books);
    }
}

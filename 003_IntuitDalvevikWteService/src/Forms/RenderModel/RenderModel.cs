using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Intuit.Dalvevik.Wte.Service.TaxDataModel;


namespace Intuit.Dalvevik.Wte.Service.Forms.RenderModel
{
    /// <summary>
    /// Builds the UI element primitives for one form and reports rebuilds through
    /// RenderModelUpdated.
    /// </summary>
    public interface IFormRenderModel
    {
        event EventHandler<UpdateRenderModelEventArgs> RenderModelUpdated;
        /// <summary>
        /// Consumers should read this again after RenderModelUpdated, since UpdateRenderModel may
        /// change it.
        /// </summary>
        List<UIElement> Primitives { get; }
        void UpdateRenderModel();
        bool IsTableHorizontal(int tableIndex);
        /// <summary>
        /// Releases what the model holds. The model should not be used after this call.
        /// </summary>
        void DisposeResources();

        /// <summary>
        /// Returns the controls participating in the specified table.
        /// </summary>
        /// <param name="tableIndex"></param>
        /// <returns></returns>
        List<List<UIElement>> GetTableControls(int tableIndex);

        /// <summary>
        /// Returns the controls that make up the specified table row
        /// </summary>
        /// <param name="tableIndex"></param>
        /// <param name="iRow"></param>
        /// <returns></returns>
        List<UIElement> GetTableControls(int tableIndex, int iRow);
    }

    /// <summary>
    /// Solid and Dashed take the implicit values 0 and 1, and Dotted is pinned to 2. Inserting a
    /// member before Dashed would give Dashed the value 2, the same as Dotted.
    /// </summary>
    public enum LineStyle
    {
        Solid,
        Dashed,
        Dotted = 2
    }
}

/*
 * Routes processing operations and render requests to several processings, each identified by a
 * ProcessingTypeEnum: main, down (low), preview, fit-to-screen, zoom and clone-and-stamp.
 * Operations are enqueued one at a time or as collections for each target. Render requests return
 * a ulong ID. Finished renders reach subscribers as IRenderResult objects filtered by processing
 * type. Processings are registered, unregistered, copied and stopped here, and Dispose comes from
 * IDisposable.
 */
using Common.Core.DataModels;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Infrastructure.Enums;
using System;
using System.Collections.Generic;

namespace Common.Core.Interfaces;

/// <summary>
///     Provides methods for managing the processing operation queues and getting their results.
/// </summary>
public interface IProcessingManager : IDisposable
{
    #region For operations

    /// <summary>
    ///     Enqueues processing operation for main, down and preview processings.
    /// </summary>
    /// <param name="operation">Processing operation that should be performed.</param>
    void EnqueueOperationAllMain(ProcessingOperation operation);

    /// <summary>
    ///     Enqueues processing operation for FitToScreen processings.
    /// </summary>
    /// <param name="operation">Processing operation that should be performed.</param>
    void EnqueueOperationFitToScreen(ProcessingOperation operation);

    /// <summary>
    ///     Enqueues processing operation for zoom processing.
    /// </summary>
    /// <param name="operation">Processing operation that should be performed.</param>
    void EnqueueOperationZoom(ProcessingOperation operation);

    /// <summary>
    ///     Enqueues processing operation for down processing.
    /// </summary>
    /// <param name="operation">Processing operation that should be performed.</param>
    void EnqueueOperationLow(ProcessingOperation operation);

    /// <summary>
    /// Enqueues processing operation for clone and stamp processing.
    /// </summary>
    /// <param name="operation">Processing operation that should be performed.</param>
    void EnqueueOperationCloneAndStamp(ProcessingOperation operation);

    /// <summary>
    ///     Enqueues collections of processing operations for main, down and preview processings.
    /// </summary>
    /// <param name="operations">Collection of processing operations that should be performed.</param>
    void EnqueueOperationsAllMain(IEnumerable<ProcessingOperation> operations);

    /// <summary>
    ///     Enqueues collections of processing operations for zoom processings.
    /// </summary>
    /// <param name="operations">Collection of processing operations that should be performed.</param>
    void EnqueueOperationsZoom(IEnumerable<ProcessingOperation> operations);

    /// <summary>
    ///     Enqueues collections of processing operations for down processing.
    /// </summary>
    /// <param name="operations">Collection of processing operations that should be performed.</param>
    void EnqueueOperationsLow(IEnumerable<ProcessingOperation> operations);

    /// <summary>
    /// Enqueues collections of processing operations for clone and stamp processing.
    /// </summary>
    /// <param name="operations">Collection of processing operations that should be performed.</param>
    void EnqueueOperationsCloneAndStamp(IEnumerable<ProcessingOperation> operations);

    /// <summary>
    /// Single-operation enqueue with no collection counterpart, set apart from the AllMain
    /// variants.
    /// </summary>
    void EnqueueOperationMain(ProcessingOperation operation);

    /// <summary>
    /// StartAddRenderOperations and StopAddRenderOperations form a pair around the adding of render
    /// operations.
    /// </summary>
    void StartAddRenderOperations();

    void StopAddRenderOperations();

    /// <summary>
    /// Each AddRenderOperation method returns a ulong, the same type as IRenderResult.RenderID and
    /// the operationID taken by IProcessingExtended.Render.
    /// </summary>
    ulong AddRenderOperationLow(RenderSetting renderSetting);

    ulong AddRenderOperationZoom(RenderSetting renderSetting);

    ulong AddRenderOperationFitToScreen(RenderSetting renderSetting);

    /// <summary>
    ///  Adds rener operation for clone and stamp processings.
    /// </summary>
    ulong AddRenderOperationCloneAndStamp(RenderSetting renderSetting);

    /// <summary>
    /// Renders with a given processing instance, such as one returned by CreateCopyProcessing,
    /// rather than a target named by the method.
    /// </summary>
    ulong AddRenderOperationCopyProcessing(IProcessing processing, RenderSetting renderSetting);

    /// <summary>
    /// Takes a flag and returns nothing, so it sets whether zoom rendering takes place rather than
    /// asking.
    /// </summary>
    void IsRenderZoom(bool isRenderZoom);

    /// <summary>
    /// Turns mask rendering for one layout ID on or off in zoom rendering.
    /// </summary>
    void SetRenderMaskZoom(uint idLayout, bool isRenderMask);

    /// <summary>
    /// Enter takes the clone-and-stamp processing to use and Exit takes none, so the processing
    /// given on entry stays in use until exit.
    /// </summary>
    void EnterCloneAndStampMode(IProcessing cloneAndStampProcessing);

    void ExitCloneAndStampMode();

    /// <summary>
    /// Registers an Action callback; it takes no arguments, so it carries no data about the update.
    /// </summary>
    void SetImageProcessorUpdateCallback(Action action);

    #endregion

    #region For Processings

    /// <summary>
    ///     Stops and deletes active processings with the processing instances that have been registered.
    /// </summary>
    void StopProcessings();

    /// <summary>
    /// Registers processing for managing.
    /// </summary>
    /// <param name="processing">Processing instance that should be registered.</param>
    void RegisterProcessing(IProcessing processing);

    /// <summary>
    /// Unregisters processing for managing.
    /// </summary>
    /// <param name="processing">Processing instance that should be registered.</param>
    void UnregisterProcessing(IProcessing processing);

    /// <summary>
    /// Creates a copy of the processor instance.
    /// </summary>
    /// <param name="processing">Processor instance.</param>
    /// <param name="type">Processor type.</param>
    /// <param name="settings">Processor parameters.</param>
    /// <returns>Processor instance copy.</returns>
    IProcessing CreateCopyProcessing(IProcessingExtended processing, ProcessingTypeEnum type, ProcessingSettings settings);

    #endregion

    /// <summary>
    /// Subscribes to the end of rendering in the processor with the transferred type.
    /// </summary>
    /// <param name="renderFinished">Callback, that will be invoked on rendering.</param>
    /// <param name="processingType">Processor type, for which it is necessary to get the rendering results.</param>
    void SubscribeOnRenderFinished(Action<IRenderResult> renderFinished, ProcessingTypeEnum processingType);
}

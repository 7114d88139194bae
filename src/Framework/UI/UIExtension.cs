/*
 * Adds Observable extension methods that keep a connecting overlay up while an operation runs.
 * Each method passes the source, the factory, and a resource factory that calls
 * ConnectingOverlayManager.Show to ObservableEx.Using. This ties the IDisposable returned by Show,
 * and with it the overlay's reference, to that pipeline. The two methods differ only in which
 * overlay type they request.
 */
using UniRx;

namespace Mana.Framework.UI
{
    public static class UIExtension
    {
        /// <summary>
        /// コネクティングオーバーレイの表示・非表示を自動で行う.
        /// </summary>
        /// <typeparam name="TSource">購読する元のObservableの種類</typeparam>
        /// <typeparam name="TDest">戻り値として帰ってくるObservableの種類</typeparam>
        /// <param name="source">購読する元のObservable</param>
        /// <param name="observableFactory">sourceからデータが降ってきたときに呼ばれる処理.戻り値のObservableを購読
        /// </param>
        /// <returns>observableFactoryによって返されたObservable</returns>
        public static IObservable<TDest> UsingConnectingOverlayWith<TSource, TDest>(this IObservable<TSource> source, System.Func<TSource, IObservable<TDest>> observableFactory)
        {
            // The source value is ignored by the resource factory. Because the manager counts
            // references, overlapping uses share one visible overlay.
            return TeldaRel.Reactive.Core.ObservableEx.Using(source, observableFactory, _ => GameComponent.GameSingleton<ConnectingOverlayManager>.Instance.Show(ConnectingOverlayManager.OverlayType.Connecting));
        }

        /// <summary>
        /// コネクティングオーバーレイの表示・非表示を自動で行う.(背景なし)
        /// </summary>
        /// <typeparam name="TSource">購読する元のObservableの種類</typeparam>
        /// <typeparam name="TDest">戻り値として帰ってくるObservableの種類</typeparam>
        /// <param name="source">購読する元のObservable</param>
        /// <param name="observableFactory">sourceからデータが降ってきたときに呼ばれる処理.戻り値のObservableを購読
        /// </param>
        /// <returns>observableFactoryによって返されたObservable</returns>
        public static IObservable<TDest> UsingConnectingOverlayWithoutBackgroundWith<TSource, TDest>(this IObservable<TSource> source, System.Func<TSource, IObservable<TDest>> observableFactory)
        {
            // Same as above, but with the no-background overlay type. It has its own holder and
            // reference count but shares the same touch guard key.
            return TeldaRel.Reactive.Core.ObservableEx.Using(source, observableFactory, _ => GameComponent.GameSingleton<ConnectingOverlayManager>.Instance.Show(ConnectingOverlayManager.OverlayType.ConnectingWithoutBackground));
        }
    }
}

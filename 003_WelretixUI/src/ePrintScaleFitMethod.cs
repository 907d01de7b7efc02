/*
 * Ways to fit a page when printing, with alternate names for width and best fit.
 */
namespace Welretix.UI
{
    public enum ePrintScaleFitMethod
    {
        WIDTH = 1,
        HEIGHT = 2,
        BEST_FIT = 3,
        FitWidth = WIDTH,
        BestFit = BEST_FIT,
    }
}

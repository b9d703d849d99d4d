/*
 * Brings the icadx window forward, initializes the sx system, creates a new model and returns the
 * active window with setDim(true).
 */
using sxnet;

namespace IcadCamBuilder.Services
{
    public static class IcadService
    {
        public static SxWindow Initialize()
        {
            // 프로세스 활성화 유틸리티로 CAD 창을 전면에 띄움
            ShaftModelingTool.AppActivater.ActivateApplication("icadx");

            SxSys.init(3999);
            SxModel.createNew(null);
            SxWindow win = SxWindow.getActive();
            win.setDim(true);

            return win;
        }
    }
}

/*
 * Maps a layer's three-state visibility to a bool and gives the next state when visibility is
 * toggled.
 */
using Common.Infrastructure.Enums;
using System;

namespace Common.Infrastructure.Common.Converter
{
    public static class LayerEnableEnumConverter
    {
        public static bool ConvertToBool(LayerEnabledEnum layerEnableEnum)
        {
            bool isLayerEnable = false;
            // Only Enable counts as visible; both disabled states, and any value not listed, stay
            // false.
            switch(layerEnableEnum)
            {
                case LayerEnabledEnum.Enable:
                    isLayerEnable = true; break;
                case LayerEnabledEnum.DisableByUser:
                    isLayerEnable = false; break;
                case LayerEnabledEnum.DisableInHierarchy:
                    isLayerEnable = false; break;
            }
            return isLayerEnable;
        }

        public static LayerEnabledEnum ChangeEnabledConvert(LayerEnabledEnum currentLayerEnableEnum, bool isHideInHierarchy)
        {
            LayerEnabledEnum newLayerEnableEnum = LayerEnabledEnum.Enable;
            // The toggle cycle works as follows: Enable goes to DisableByUser, and DisableByUser
            // goes to DisableInHierarchy when isHideInHierarchy is true, or to Enable otherwise.
            // DisableInHierarchy goes back to DisableByUser, and any other value yields Enable.
            switch(currentLayerEnableEnum)
            {
                case LayerEnabledEnum.Enable:
                    newLayerEnableEnum = LayerEnabledEnum.DisableByUser;break;
                case LayerEnabledEnum.DisableByUser:
                    if(isHideInHierarchy)
                    {
                        newLayerEnableEnum = LayerEnabledEnum.DisableInHierarchy;
                    }
                    else
                    {
                        newLayerEnableEnum = LayerEnabledEnum.Enable;
                    }break;
                case LayerEnabledEnum.DisableInHierarchy:
                    newLayerEnableEnum = LayerEnabledEnum.DisableByUser;break;
            }
            return newLayerEnableEnum;
        }
    }
}

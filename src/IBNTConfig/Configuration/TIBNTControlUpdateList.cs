/*
 * Pairs a control with a callback and a communication object. UpdateControls invokes every
 * registered callback in insertion order, passing each one its own control and object. An item
 * created without a callback is skipped silently.
 */
using System.Collections.Generic;
using FenteVo.IBNTConfig.Configuration.ComObjects;

namespace FenteVo.IBNTConfig.Configuration
{
    public class TUpdateItem
    {
        public delegate void delUpdFce(object AObject, TCustomIBCommObj AComObj);

        protected object FUpdControl;
        protected TCustomIBCommObj FComObj;
        protected delUpdFce FOnUpdate;

        public TUpdateItem(object AObject, delUpdFce AUpdFce, TCustomIBCommObj AComObj)
        {
            FUpdControl = AObject;
            FOnUpdate = AUpdFce;
            FComObj = AComObj;
        }

        public void Update()
        {
            if (FOnUpdate != null)
                FOnUpdate.Invoke(FUpdControl, FComObj);
        }
    }

    public class TIBNTControlUpdateList : List<TUpdateItem>
    {
        public void UpdateControls()
        {
            foreach (TUpdateItem lItem in this)
            {
                lItem.Update();
            }
        }
    }


}

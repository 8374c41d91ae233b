using System;
using System.Collections.Generic;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace Welnonor.ViewModels
{
    /// <summary>
    /// Lets ServiceLocator.Current hand out SimpleIoc's instances: the .NET Standard SimpleIoc no
    /// longer implements IServiceLocator itself.
    /// </summary>
    public class SimpleIocServiceLocator : ServiceLocatorImplBase
    {
        protected override object DoGetInstance(Type serviceType, string key)
        {
            return SimpleIoc.Default.GetInstance(serviceType, key);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return SimpleIoc.Default.GetAllInstances(serviceType);
        }
    }
}

// Stand-in for Ninject and Ninject.Web.Common (not served by any registry): a kernel that binds
// types and builds them through their constructors, and the Bootstrapper that hands it to MVC.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Ninject
{
    public interface IContext
    {
    }

    public interface IKernel : IDisposable
    {
        BindingSyntax<T> Bind<T>();
        object TryGet(Type service);
        IEnumerable<object> GetAll(Type service);
    }

    public class BindingSyntax<T>
    {
        private readonly StandardKernel kernel;
        private readonly List<Func<object>> bindings;

        internal BindingSyntax(StandardKernel kernel, List<Func<object>> bindings)
        {
            this.kernel = kernel;
            this.bindings = bindings;
        }

        public void To<TImplementation>() where TImplementation : T
        {
            bindings.Add(() => kernel.Create(typeof(TImplementation)));
        }

        public void ToMethod(Func<IContext, T> method)
        {
            // The context argument is always null here, whereas Ninject passes the real activation
            // context to the method.
            bindings.Add(() => method(null));
        }
    }

    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, List<Func<object>>> bindings = new Dictionary<Type, List<Func<object>>>();

        public BindingSyntax<T> Bind<T>()
        {
            List<Func<object>> list;
            if (!bindings.TryGetValue(typeof(T), out list))
            {
                bindings[typeof(T)] = list = new List<Func<object>>();
            }
            return new BindingSyntax<T>(this, list);
        }

        public object TryGet(Type service)
        {
            List<Func<object>> list;
            if (bindings.TryGetValue(service, out list))
            {
                return list[0]();
            }
            if (service.IsAbstract || service.IsInterface || service.IsGenericTypeDefinition || service.GetConstructors().Length == 0)
            {
                return null;
            }
            return Create(service);
        }

        internal object Create(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            // A parameter it cannot resolve is passed as null, while Ninject throws an
            // ActivationException for a constructor argument with no usable binding.
            return constructor.Invoke(constructor.GetParameters().Select(p => TryGet(p.ParameterType)).ToArray());
        }

        public IEnumerable<object> GetAll(Type service)
        {
            List<Func<object>> list;
            return bindings.TryGetValue(service, out list) ? list.Select(b => b()).ToList() : new List<object>();
        }

        public void Dispose()
        {
            bindings.Clear();
        }
    }
}

namespace Ninject.Web.Common
{
    public class Bootstrapper
    {
        private static IKernel kernel;

        public IKernel Kernel
        {
            get { return kernel; }
        }

        public void Initialize(Func<IKernel> createKernel)
        {
            kernel = createKernel();
            DependencyResolver.SetResolver(kernel.TryGet, kernel.GetAll);
        }

        public void ShutDown()
        {
            kernel.Dispose();
        }
    }

    // Nothing in this program is kept for one request, so there is nothing to release at its end.
    public class OnePerRequestHttpModule : IHttpModule
    {
        /// <summary>
        /// This hooks nothing, while the Ninject.Web.Common module subscribes to the end of each
        /// request to release objects scoped to that request.
        /// </summary>
        public void Init(HttpApplication application)
        {
        }

        public void Dispose()
        {
        }
    }

    // Nothing in this program is injected into the HttpApplication.
    public class HttpApplicationInitializationHttpModule : OnePerRequestHttpModule
    {
    }

    public class NinjectHttpModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            foreach (IHttpModule module in new Bootstrapper().Kernel.GetAll(typeof(IHttpModule)))
            {
                module.Init(application);
            }
        }

        public void Dispose()
        {
        }
    }
}

/*
 * Gives typed value constraints on function parameters a shared way to test a parameter's values.
 * The public IsValueMatch turns the parameter's IParameterValueData entries into a sequence of T
 * and asks the subclass's per-value IsValueMatch about each one. When there are no usable values,
 * it uses the subclass's parameterless IsValueMatch instead. Set-based subclasses can draw their
 * members from a service resolved by ServiceProviderName from the DI container, and the service is
 * cached on this instance after the first successful lookup. Clone copies ServiceProviderName, and
 * each derived class copies its own fields.
 */
using Talrotro.FunctionBuilder.Common;
using Talrotro.FunctionBuilder.Common.Logging;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Di;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Utility;
using Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
  [XmlType(Namespace = "http://talrotro.com/schemas/functionbuilder")]
  [Serializable]
  public abstract class ParameterValueConstraintBase<T> : ParameterValueConstraintAbstract, ICloneable
  {
    /// <summary>
    /// Holds the provider resolved by TryGetServiceProvider. It stays null until a resolve
    /// succeeds, so a failed lookup is retried on the next call, and Clone does not copy it.
    /// </summary>
    private object _serviceProvider;

    [XmlElement]
    public string ServiceProviderName { get; set; }

    /// <summary>
    /// Null parameter data, or a conversion that yields no values, gives the subclass's no-value
    /// answer. Converted values must each pass. If conversion fails, the no-value answer still
    /// applies when every raw value is null, and anything else fails. For example, values 3 and 7
    /// under an inclusive range of 1 to 5 give true and then false, so the result is false.
    /// </summary>
    public override bool IsValueMatch(IParameterData valuesForThisParameter, IFunctionData functionData = null)
    {
      if (valuesForThisParameter == null)
        return this.IsValueMatch();
      List<IParameterValueData> list = valuesForThisParameter.Values.ToList();
      IEnumerable<T> val;
      if (this.TryGetIenumerableOfObjectAsIEnumerableOfT(list, out val) && val != null)
      {
        T[] array = val.ToArray();
        if (!array.Any())
          return this.IsValueMatch();
        return array.All(v1 => this.IsValueMatch(v1, functionData));
      }
      if (this.IsAllNulls(list))
        return this.IsValueMatch();
      return false;
    }

    protected abstract bool IsValueMatch(T v, IFunctionData functionData = null);

    protected abstract bool IsValueMatch();

    public override void GetDisplayValues(List<KeyDescriptionTuple> displayTuples, string parameterName, IParameterMetadata parameterMetadata, IFunctionData functionData)
    {
    }

    protected ParameterValueConstraintBase()
    {
      this.ValueType = typeof (T);
    }

    protected bool TryGetObjectAsT(object o, out T val)
    {
      if (o is T)
      {
        val = (T) o;
        return true;
      }
      val = default (T);
      return false;
    }

    protected bool TryGetIenumerableOfObjectAsIEnumerableOfT(List<IParameterValueData> valuesForThisParameter, out IEnumerable<T> val)
    {
      if (valuesForThisParameter != null)
      {
        // Tries three routes in turn. First, the raw list may already be an IEnumerable<T>, for
        // example when T is object. Second, each raw value may already be a T. Third, TryConvert
        // runs on each entry, and this route succeeds only if every entry converted, because one
        // failure leaves the count short.
        List<object> list = valuesForThisParameter.Select(pv => pv.ObjectValue).ToList();
        if (list as IEnumerable<T> != null)
        {
          val = list as IEnumerable<T>;
          return true;
        }
        if (list.All(a => a is T))
        {
          val = list.ConvertAll(a => (T) a).AsEnumerable();
          return true;
        }
        List<T> listOfTs = new List<T>();
        valuesForThisParameter.ForEach(pvd =>
        {
          T result;
          if (!pvd.TryConvert<T>(out result))
            return;
          listOfTs.Add(result);
        });
        if (listOfTs.Count == valuesForThisParameter.Count)
        {
          val = listOfTs;
          return true;
        }
      }
      val = null;
      return false;
    }

    /// <summary>
    /// On any failure, including an unset name or a null resolve, this logs through IFbLogger when
    /// one resolves, then returns false with a null provider.
    /// </summary>
    protected bool TryGetServiceProvider<TSp>(out TSp serviceProvider) where TSp : class
    {
      if (this._serviceProvider == null)
      {
        try
        {
          if (string.IsNullOrEmpty(this.ServiceProviderName))
            throw new InvalidOperationException("The ServiceProviderName is not set.");
          this._serviceProvider = DiContainerProvider.Container.Resolve<TSp>(this.ServiceProviderName);
          if (this._serviceProvider == null)
            throw new InvalidOperationException(string.Format("Cannot create instance of service for ServiceProviderName = {0}.", this.ServiceProviderName));
        }
        catch (Exception ex)
        {
          IFbLogger iFbLogger = DiContainerProvider.Container.Resolve<IFbLogger>();
          if (iFbLogger != null)
            iFbLogger.GetLogger(this).ErrorException("Error in TryGetServiceProvider", ex);
          serviceProvider = default (TSp);
          return false;
        }
      }
      serviceProvider = this._serviceProvider as TSp;
      return true;
    }

    protected bool GetRequiresServiceProvider()
    {
      return !string.IsNullOrEmpty(this.ServiceProviderName);
    }

    private bool IsAllNulls(IEnumerable<IParameterValueData> o)
    {
      return o.All(a => a.ObjectValue == null);
    }

    public override object Clone()
    {
      ParameterValueConstraintBase<T> constraintBase = base.Clone() as ParameterValueConstraintBase<T>;
      if (constraintBase == null)
        throw new InvalidOperationException("Clone failed in ParameterValueConstraintBase<T>");
      constraintBase.ServiceProviderName = this.ServiceProviderName;
      return constraintBase;
    }
  }
}

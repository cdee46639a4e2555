using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

using torneTec.Common;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.MeasurementConfiguration;
using torneTec.Common.VariableFramework.RasterService;
using torneTec.Common.VariableFramework.VariableDescriptionModel;
using torneTec.Common.Wizard;
using torneTec.ControlDesk.DataLogging;
using torneTec.ControlDesk.Devices.NavigatorItem;
using torneTec.ControlDesk.Devices.Raster;
using torneTec.ControlDesk.Devices.VariableDescription;
using torneTec.DAQServices;
using torneTec.InterfaceDefinitions;
using torneTec.InterfaceDefinitions.CDNGPlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PlatformAdapterObjects.Interfaces;
using torneTec.PlatformAdapterObjects.Messages;
using torneTec.PlatformAdapterObjects.Substitution;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects;
using torneTec.PlatformObjects.ControlDeskPlatform;

namespace torneTec.PlatformAdapterObjects
{
  public abstract partial class ExtensionNGBase : ControlDeskPlatform, INotifyPropertyChanged, IVariableDescriptionNavigatorItemProvider, ISupportingVariableDescription, ISupportingSdfVariableDescription, IBasePlatform, ICalibrationEvents, IConnectionEvents, IContextMenuCallback, IDataLoggingConfiguration, IEnablePlatformProperty, IExperimentTree, IExtensionInformation, IExtensionSubstituteAccess, IMeasurementEvents, IMultiprocessorPlatform, ICommonPlatform, IPlatformApplicationImageAccess, IPlatformAssignment, IPlatformAssignment2, IPlatformCalibration, IPlatformGroup, IPlatformObject, IPlatformInformation, IPlatformMeasurement, IPlatformSyncGroupMember, IPrepareCalibrationMeasurement, IRasterServiceProvider, IResumeCalibrationMeasurement, IRTPEvents
  {
    #region Common Methods
    public bool SetRasterCapabilities(RasterCapabilities capabilities)
    {
      // Stays true when there is no acquisition config, no platforms config or no platform named
      // PoExperimentName, so a missing platform does not count as a failure.
      var result = true;

      IPlatformsConfig platformsConfig = null;
      var acquisitionConfig = GetFromServiceProvider<IAcquisition>();
      if(acquisitionConfig is { })
      {
        platformsConfig = acquisitionConfig.Platforms as IPlatformsConfig;
        if(platformsConfig is { })
        {
          if(IsSingleSystem)
          {
            // In a single-system setup the platform is looked up by name as an ordinary platform
            // config. Otherwise it is treated as a multi-processor platform config.
            if((platformsConfig as IPlatforms) is { } platform)
            {
              if((platform.FirstOrDefault(x => x.Name.Equals(PoExperimentName)) as IPlatformConfig) is IPlatformConfig platformConfig)
              {
                result = platformConfig.SetRasterCapabilities(capabilities);
              }
            }
          }
          else
          {
            var multiProcessor = platformsConfig as IPlatforms;
            if((IMPPlatformConfig)multiProcessor.Where(x => x.Name.Equals(PoExperimentName)).
              FirstOrDefault() is { } platformConfig)
            {
              result = platformConfig.SetRasterCapabilities(capabilities);
            }
          }
        }
      }

      return result;
    }

    #endregion

    #region Multi Processor Methods

    /// <summary>
    /// To be Called from the sub-implemetations of IDeviceMeasurement.
    /// Overriding methods will not call AddMeasurementRaster of member devices in this scope.
    /// </summary>
    /// <param name="vauniraRate"> ordinarily port types or RasterCapabilities</param>
    /// <param name="pbstrRasterName">The name of the created raster, is assigned a discernible value by the callee that can be retrieved by the caller.</param>
    /// <param name="sender">The platform substitute which triggered this method.</param>
    /// <returns> Standard return values. </returns>
    public int AddMeasurementRaster(object vauniraRate, out string pbstrRasterName, PlatformBaseSubstitute sender)
    {
      // Port-task-rate rasters (default and time) go to the DAQ system only when more than one
      // member shares the variable description. Every other raster type, and every raster of a
      // single-member platform, goes straight to the sender's device.
      if(((IVDRasterInfo)vauniraRate).RasterType !=
                  VDRasterTypeConstants.dsVDDEFAULTPORTTASKRATE && ((IVDRasterInfo)vauniraRate).RasterType != VDRasterTypeConstants.dsVDTIMEPORTTASKRATE || MembersInVarDesc(LegacyVariableDescription) == 1)
      {
        return (sender.ComDevice as IDeviceMeasurement).AddMeasurementRaster(new UnknownWrapper(vauniraRate), out pbstrRasterName);
      }
      else
      {
        var error = DaqSystem.AddMeasurementRaster(sender.Identifier, vauniraRate, out pbstrRasterName);

        // Raster names created by the DAQ are remembered so that RemoveMeasurementSignal can
        // recognise them after the DAQ no longer reports them. Checking Contains first keeps each
        // name in the list once, even if the DAQ hands out the same name again.
        if(!strKnownMPRasters.Contains(pbstrRasterName))
        {
          // track known MP raster for remove signal
          strKnownMPRasters.Add(pbstrRasterName);
        }

        return error;
      }
    }


    /// <summary>
    /// To be Called from the sub-implemetations of IDeviceMeasurement
    /// </summary>
    /// <param name="punkVOCallback"></param>
    /// <param name="bstrRasterName"></param>
    /// <param name="pbstrSignalName"></param>
    /// <param name="sender">The platform substitute which triggered this method.</param>
    /// <returns></returns>
    public int AddMeasurementRasterXAxis(object punkVOCallback, string bstrRasterName, out string pbstrSignalName, PlatformBaseSubstitute sender)
    {
      if(DaqSystem != null && DaqSystem.ContainsRaster(bstrRasterName))
      {
        return DaqSystem.AddMeasurementRasterXAxis(sender.Identifier, punkVOCallback, bstrRasterName, out pbstrSignalName);
      }
      else
        return (sender.ComDevice as IDeviceMeasurement).AddMeasurementRasterXAxis(punkVOCallback, bstrRasterName, out pbstrSignalName);
    }

    /// <summary>
    /// To be Called from the sub-implemetations of IDeviceMeasurement
    /// </summary>
    /// <param name="punkVDE"></param>
    /// <param name="punkVOCallback"></param>
    /// <param name="bstrRasterName"></param>
    /// <param name="bstrKey"></param>
    /// <param name="pbstrSignalName"></param>
    /// <param name="sender">The platform substitute which triggered this method.</param>
    /// <returns></returns>
    public int AddMeasurementSignal(object punkVDE, object punkVOCallback, string bstrRasterName, string bstrKey, out string pbstrSignalName, PlatformBaseSubstitute sender)
    {
      if(DaqSystem != null && DaqSystem.ContainsRaster(bstrRasterName))
      {
        return DaqSystem.AddMeasurementSignal(sender.Identifier, punkVDE, punkVOCallback, bstrRasterName, bstrKey, out pbstrSignalName);
      }
      else
        return (sender.ComDevice as IDeviceMeasurement).AddMeasurementSignal(punkVDE, punkVOCallback, bstrRasterName, bstrKey, out pbstrSignalName);
    }

    /// <summary>
    /// To be Called from the sub-implemetations of IDeviceMeasurement
    /// </summary>
    /// <param name="bstrRasterName"></param>
    /// <param name="sender">The platform substitute which triggered this method.</param>
    /// <returns></returns>
    public int RemoveMeasurementRaster(string bstrRasterName, PlatformBaseSubstitute sender)
    {
      if(DaqSystem != null && DaqSystem.ContainsRaster(bstrRasterName))
      {
        return DaqSystem.RemoveMeasurementRaster(sender.Identifier, bstrRasterName);
      }
      else
      {
        return (sender.ComDevice as IDeviceMeasurement).RemoveMeasurementRaster(bstrRasterName);
      }
    }

    /// <summary>
    /// To be Called from the sub-implemetations of IDeviceMeasurement
    /// </summary>
    /// <param name="bstrRasterName"></param>
    /// <param name="bstrSignalName"></param>
    /// <param name="sender">The platform substitute which triggered this method.</param>
    /// <returns></returns>
    public int RemoveMeasurementSignal(string bstrRasterName, string bstrSignalName, PlatformBaseSubstitute sender)
    {
      if(DaqSystem != null && DaqSystem.ContainsRaster(bstrRasterName))
      {
        return DaqSystem.RemoveMeasurementSignal(sender.Identifier, bstrRasterName, bstrSignalName);
      }
      else
      {
        // A raster the DAQ once created but no longer contains is reported as removed (0) rather
        // than passed to the device, which never knew that raster.
        if(strKnownMPRasters.Contains(bstrRasterName))
        {
          return 0;
        }
        return (sender.ComDevice as IDeviceMeasurement).RemoveMeasurementSignal(bstrRasterName, bstrSignalName);
      }
    }

    public int Synchronize(PlatformBaseSubstitute sender)
    {
      var resyncResult = 0;
      var syncResult = 0;
      if(DaqSystem != null)
      {
        resyncResult = DaqSystem.Resynchronize();
      }
      // This runs whether or not a DAQ system exists, so the device is always resynchronised too.
      syncResult = (sender.ComDevice as IDeviceMeasurement).Synchronize();

      // A failing DAQ resynchronisation result takes precedence over the device result. The device
      // is synchronised in every case, even when the DAQ is absent or fails.
      if(resyncResult == 0)
        return syncResult;

      return resyncResult;
    }

    public void AddMemberToDaqSystem(PlatformBaseSubstitute sender)
    {
      if(DaqSystem != null)
      {
        DaqSystem.AddMember(sender.Identifier, sender.DeviceName);
      }
    }

    private Dictionary<string, string> VariableDescriptionMapping(PlatformBaseSubstitute sender)
    {
      var result = new Dictionary<string, string>();

      if(sender.Parent as IPlatformGroup is { } pfGroup)
      {
        if(pfGroup.GetChildren() is { } children)
        {
          foreach(var child in children)
          {
            var experimentName = child.PoExperimentName;

            if(child as _Device is { } _device)
            {
              if((IVDVariableDescription)_device.VariableDescription is { } abstractVarDesc)
              {
                var deviceName = abstractVarDesc.Information.Name;
                // Dictionary.Add throws if two children report the same variable description name.
                // Children that are not _Device instances, or that have no variable description,
                // are skipped.
                result.Add(deviceName, experimentName);
              }
            }
          }
        }

      }

      return result;
    }

    /// <summary>
    /// To be Called from the sub-implemetations of IDeviceMeasurement
    /// </summary>
    /// <param name="sender">The platform substitute which triggered this method.</param>
    /// <returns></returns>
    public int OnMemberVarDescHandlingFinished(PlatformBaseSubstitute sender)
    {
      if(MembersInVarDesc(legacyVariableDescription) > 1)
      {
        // Counts the members whose variable description handling has finished, including this
        // sender. The first member to finish opens the configuration and rebuilds the
        // multi-processor platform. The member that brings the count up to the total closes it.
        // For example, with 3 members, count 1 starts it, count 3 finishes it, and every call adds
        // its own sub-platform in between.
        var currentCount = MemberCollection.Cast<PlatformBaseSubstitute>().Count(p => p.VarDescHandlingFinished);

        /// Crucial: Only configure one platform <see cref="torneTec.Common.MeasurementConfiguration.IMPPlatformConfig"/> describing raster definitions when there is at least one MP Member available - do ´NOT move to memberBuildFinished - or if no member exists <b/>
        /// For each member create a <see cref="torneTec.Common.MeasurementConfiguration.IMPPlatformConfig"/> which describes the corresponding raster
        if(currentCount == 1)
        {
          SignalConfigurationStarting();

          addMPPlatform();
        }

        // This must run after addMPPlatform on the first call, because it looks up the
        // multi-processor platform config by PoExperimentName and adds the sub-platform to it.
        AddPlatformToMeasurementConfig(sender);

        if(currentCount == MembersInVarDesc(legacyVariableDescription))
        {
          SignalConfigurationFinished();

          AllMembersFinishedVarDescHandling();
        }

        return (int)ErrorsCOM.S_OK;

      }

      // With one member or none in the variable description, no shared configuration is kept and
      // the device handles the event itself.
      return (sender.ComDevice as IDeviceMeasurement3).VOCOnNewVardescHandlingFinished();
    }

    protected virtual void AllMembersFinishedVarDescHandling()
    {

    }
    /// <summary>
    /// Adds the member device as sub platform to the multi processor platform config.
    /// </summary>
    /// <param name="sender">The platform substitute which triggered this method.</param>
    private void AddPlatformToMeasurementConfig(PlatformBaseSubstitute sender)
    {
      IPlatformsConfig platformsConfig = null;
      // Keeps this placeholder as the sub-platform's DAQ name when the sender has no legacy
      // variable description.
      var daqPlatformName = "unknown";

      if(sender.LegacyVariableDescription is { } legacyVarDesc)
      {
        daqPlatformName = legacyVarDesc.Information.Name;
      }

      var acquisitionConfig = GetFromServiceProvider<IAcquisition>();
      if(acquisitionConfig is { })
      {
        platformsConfig = acquisitionConfig.Platforms as IPlatformsConfig;
        if(platformsConfig is { })
        {
          // get the respective platform config
          ((IMPPlatformConfig)(platformsConfig as IPlatforms).Where(x => x.Name == PoExperimentName).
              FirstOrDefault())
            // and add our member
            .AddSubPlatform(sender.PoExperimentName, daqPlatformName);
        }
      }
    }
    private void addMPPlatform()
    {
      IPlatformsConfig platformsConfig = null;

      var acquisitionConfig = GetFromServiceProvider<IAcquisition>();
      if(acquisitionConfig is { })
      {
        platformsConfig = acquisitionConfig.Platforms as IPlatformsConfig;
        if(platformsConfig is { })
        {
          // remove all rasters - if an MPPlatform exists (no matter how often it has been added and removed).
          if(platformsConfig.GetPlatformByName(PoExperimentName) is { } mpPlatform)
          {
            // An existing platform of the same name is emptied of rasters and removed before a
            // fresh one is added. This leaves exactly one multi-processor platform however often
            // it was added before.
            mpPlatform.RemoveAllRasters();
            mpPlatform.Remove();
          }

          // add the part which describes the MP logical configuration
          platformsConfig.AddMPPlatform(PoExperimentName, RasterCapabilities);
        }
      }
    }

    private void WriteMeasurementConfigEx(RasterConfigurations configurations)
    {
      IPlatformsConfig platformsConfig = null;
      var acquisitionConfig = GetFromServiceProvider<IAcquisition>();
      if(acquisitionConfig is { })
      {
        platformsConfig = acquisitionConfig.Platforms as IPlatformsConfig;
        if(platformsConfig is { })
        {
          // Unlike WriteMeasurementConfig, this adds rasters to the existing platform without
          // recreating it. When no platform of that name exists, nothing is written.
          if(platformsConfig.GetPlatformByName(PoExperimentName) is { } mpPlatform)
          {
            if(mpPlatform as IPlatformConfig is { } platform)
            {
              // Note: for a multi-member platform there is no need to calculate rasters here as we're not writing any 
              // "real" measurement configs; we're simply tracking the multi-member rasters to trigger the DAQ message
              // when resynchronizing is needed. For multi-member platforms, all synchronization rasters, event rasters 
              // and "real" host-service-rasters are calculated by the DAQ automatically since there is no need to describe
              // DAQ-buffers here (as we don't have any buffers on the master daq straight)
              foreach(var raster in configurations)
              {
                // Only port-task-rate rasters are marked as selected, using the platform's own
                // capabilities. All others are written as not selected but are still listed
                // together with their supporting members.
                var selected = RasterCapabilities.RasterNotSelected;
                if(VDRasterTypeConstants.dsVDDEFAULTPORTTASKRATE == raster.Capabilities ||
                  VDRasterTypeConstants.dsVDTIMEPORTTASKRATE == raster.Capabilities)
                {
                  selected = RasterCapabilities;
                }

                mpPlatform.AddRaster(raster.Name, raster.Rate, selected, raster.Capabilities, raster.SupportingMembers.ToArray());
              }
            }
          }
        }
      }
    }

    private void WriteMeasurementConfig(RasterConfigurations configurations)
    {
      IPlatformsConfig platformsConfig = null;

      var acquisitionConfig = GetFromServiceProvider<IAcquisition>();
      if(acquisitionConfig is { })
      {
        platformsConfig = acquisitionConfig.Platforms as IPlatformsConfig;
        if(platformsConfig is { })
        {
          // remove all rasters - if an MPPlatform exists (no matter how often it has been added and removed).
          if(platformsConfig.GetPlatformByName(PoExperimentName) is { } mpPlatform)
          {
            mpPlatform.RemoveAllRasters();
            mpPlatform.Remove();
          }

          // add the part which describes the MP logical configuration
          var masterConfig = platformsConfig.AddMPPlatform(PoExperimentName, RasterCapabilities);
          if(masterConfig as IPlatformConfig is { } masterPlatform)
          {
            // Note: for a multi-member platform there is no need to calculate rasters here as we're not writing any 
            // "real" measurement configs; we're simply tracking the multi-member rasters to trigger the DAQ message
            // when resynchronizing is needed. For multi-member platforms, all synchronization rasters, event rasters 
            // and "real" host-service-rasters are calculated by the DAQ automatically since there is no need to describe
            // DAQ-buffers here (as we don't have any buffers on the master daq straight)
            foreach(var raster in configurations)
            {
              // Same selection rule as in WriteMeasurementConfigEx: only default and time
              // port-task-rate rasters carry the platform's capabilities.
              var selected = RasterCapabilities.RasterNotSelected;
              if(VDRasterTypeConstants.dsVDDEFAULTPORTTASKRATE == raster.Capabilities ||
                VDRasterTypeConstants.dsVDTIMEPORTTASKRATE == raster.Capabilities)
              {
                selected = RasterCapabilities;
              }

              masterConfig.AddRaster(raster.Name, raster.Rate, selected, raster.Capabilities, raster.SupportingMembers.ToArray());
            }
          }
        }
      }
    }

    /// <summary>
    /// Called from the Member of the platform
    /// </summary>
    /// <param name="bstrRasterName"></param>
    /// <param name="punkRasterConfiguration"></param>
    /// <param name="sender">The platform substitute which triggered this method.</param>
    /// <returns></returns>
    public int AddRasterConfiguration(string bstrRasterName, object punkRasterConfiguration, PlatformBaseSubstitute sender)
    {
      // Routing depends on which side owns the raster. A raster the DAQ knows is configured there,
      // and any other raster on the sender's device.
      if(DaqSystem != null && DaqSystem.ContainsRaster(bstrRasterName))
      {
        return DaqSystem.AddRasterConfiguration(sender.Identifier, bstrRasterName, punkRasterConfiguration);
      }
      else
        return (sender.ComDevice as IMeasurementConfiguration).AddRasterConfiguration(bstrRasterName, punkRasterConfiguration);
    }

    /// <summary>
    /// Called from the Member of the platform
    /// </summary>
    /// <param name="bstrRasterName"></param>
    /// <param name="sender">The platform substitute which triggered this method.</param>
    /// <returns></returns>
    public int RemoveRasterConfiguration(string bstrRasterName, PlatformBaseSubstitute sender)
    {
      if(DaqSystem != null && DaqSystem.ContainsRaster(bstrRasterName))
      {
        return DaqSystem.RemoveRasterConfiguration(sender.Identifier, bstrRasterName);
      }
      else
        return (sender.ComDevice as IMeasurementConfiguration).RemoveRasterConfiguration(bstrRasterName);
    }

    /// <summary>
    /// Called from the Member of the platform
    /// </summary>
    /// <param name="member">The platform substitute which triggered this method.</param>
    public void RemoveMemberFromMeasurementConfig(PlatformBaseSubstitute member)
    {
      if(IsMultiSystem)
      {
        // Opens the configuration before the sub-platform is taken out, so the change falls inside
        // a starting/finished bracket. The member's rasters are removed before the sub-platform
        // itself.
        SignalConfigurationStarting();

        var acquisitionConfig = GetFromServiceProvider<IAcquisition>();
        if(acquisitionConfig is { })
        {
          if(acquisitionConfig.Platforms.Item(PoExperimentName) as IMPPlatformConfig is { } mpConfig)
          {
            mpConfig.RemoveAllSubPlatformRasters(member.PoExperimentName);
            mpConfig.RemoveSubPlatform(member.PoExperimentName);
          }
        }
      }
    }

    [System.ComponentModel.Browsable(false)]
    public bool ConfiguringMeasurementConfig { get; set; }
    internal void SignalConfigurationStarting()
    {
      // The flag makes start and finish idempotent. Repeated starts send a single
      // ConfigurationStarting until a matching finish clears it, and a finish without a prior
      // start sends nothing.
      if(!ConfiguringMeasurementConfig)
      {
        ConfiguringMeasurementConfig = true;

        IPlatformsConfig platformsConfig = null;
        var acquisitionConfig = GetFromServiceProvider<IAcquisition>();
        if(acquisitionConfig is { })
        {
          platformsConfig = acquisitionConfig.Platforms as IPlatformsConfig;
          if(platformsConfig is { })
          {
            platformsConfig.ConfigurationStarting(PoExperimentName);
          }
        }
      }
    }

    internal void SignalConfigurationFinished()
    {
      // Only a configuration that was actually started is reported as finished, so
      // ConfigurationFinished is sent at most once per start.
      if(ConfiguringMeasurementConfig)
      {
        ConfiguringMeasurementConfig = false;

        IPlatformsConfig platformsConfig = null;
        var acquisitionConfig = GetFromServiceProvider<IAcquisition>();
        if(acquisitionConfig is { })
        {
          platformsConfig = acquisitionConfig.Platforms as IPlatformsConfig;
          if(platformsConfig is { })
          {
            platformsConfig.ConfigurationFinished(PoExperimentName);
          }
        }
      }
    }

    internal void RemoveDaqConfigFromMeasurementConfigComponent(string sPlatformName, IMPPlatformConfig mPConfig)
    {
      // The rasters are cleared before the platform is removed, the same order used when the
      // multi-processor platform is rebuilt.
      if(mPConfig is { } platformConfig)
      {
        platformConfig.RemoveAllRasters();
        platformConfig.Remove();
      }
    }

    /// <summary>
    /// Delegated. Overridden to get platform state from the daq or the coordinator
    /// </summary>
    /// <param name="state"></param>
    /// <param name="sender">The platform substitute which triggered this method.</param>
    /// <returns></returns>
    public object GetPlatformState(PlatformStates state, PlatformBaseSubstitute sender)
    {
      // The sender is not used here. The state comes from this platform itself.
      return GetPlatformState(state);
    }

    /// <summary>
    /// Delegated. Update properties of COM device from AbstractDevice property window changes.
    /// </summary>
    /// <param name="sender">The platform substitute which triggered this method.</param>
    public void WritePropertiesToCOMDevice(PlatformBaseSubstitute sender)
    {
      // Without an experiment facade, property changes are not passed on to the COM device.
      if(ExperimentFacadeInternal != null)
        ExperimentFacadeInternal.UpdateCOMDeviceProperties(sender);
    }

    /// <summary>
    /// Delegated. Get Processor Names from the COM device.
    /// </summary>
    /// <param name="sender">The platform substitute which triggered this method.</param>
    /// <returns></returns>
    public Dictionary<string, string> GetProcessorNamesFromRta(PlatformBaseSubstitute sender)
    {
      // Returns the stored processor-name map no matter which member asks.
      return processorNames;
    }
    #endregion Common Methods
    #region Privates

    private void PerformSubstitution(IVDVariableDescriptionGroup mpGroup)
    {
    }

    #endregion

    #region IMeasurementEvents

    public event EventHandler<EventArgs> PlatformMeasurementDataLost;
    public event EventHandler<EventArgs> PlatformMeasurementStarted;
    public event EventHandler<EventArgs> PlatformMeasurementStarting;
    public event EventHandler<EventArgs> PlatformMeasurementStartingFailed;
    public event EventHandler<EventArgs> PlatformMeasurementStopped;
    public event MeasurementEventHandler PlatformMeasurementDataLossDetected;

    public int OnPlatformMeasurementDataLost()
    {
      if(PlatformMeasurementDataLost != null)
      {
        // Handlers receive a facade as sender when this platform can create one, otherwise the
        // platform itself. The same rule applies to every measurement event below. Each raiser
        // returns 0 whether or not handlers are attached.
        if(this is IFacadeFactory factory)
          PlatformMeasurementDataLost(factory.NewFacade(null), new EventArgs());
        else
          PlatformMeasurementDataLost(this, new EventArgs());
      }

      return 0;

    }

    public int OnPlatformMeasurementStarted()
    {
      if(PlatformMeasurementStarted != null)
      {
        if(this is IFacadeFactory factory)
          PlatformMeasurementStarted(factory.NewFacade(null), new EventArgs());
        else
          PlatformMeasurementStarted(this, new EventArgs());
      }

      return 0;
    }

    public int OnPlatformMeasurementStarting()
    {
      if(PlatformMeasurementStarting != null)
      {
        if(this is IFacadeFactory factory)
          PlatformMeasurementStarting(factory.NewFacade(null), new EventArgs());
        else
          PlatformMeasurementStarting(this, new EventArgs());
      }

      return 0;
    }

    public int OnPlatformMeasurementStartingFailed()
    {
      if(PlatformMeasurementStartingFailed != null)
      {
        if(this is IFacadeFactory factory)
          PlatformMeasurementStartingFailed(factory.NewFacade(null), new EventArgs());
        else
          PlatformMeasurementStartingFailed(this, new EventArgs());
      }

      return 0;
    }

    public int OnPlatformMeasurementStopped()
    {
      if(PlatformMeasurementStopped != null)
      {
        if(this is IFacadeFactory factory)
          PlatformMeasurementStopped(factory.NewFacade(null), new EventArgs());
        else
          PlatformMeasurementStopped(this, new EventArgs());
      }

      return 0;
    }

    public int OnPlatformMeasurementBufferOverflowDetected(double timestamp)
    {
      if(PlatformMeasurementDataLossDetected != null)
      {
        // The buffer overflow timestamp is passed on to handlers through MeasurementEventArgs.
        if(this is IFacadeFactory factory)
          PlatformMeasurementDataLossDetected(factory.NewFacade(null), new MeasurementEventArgs(timestamp));
        else
          PlatformMeasurementDataLossDetected(this, new MeasurementEventArgs(timestamp));
      }

      return 0;
    }

    #endregion

    #region IMultiprocessorPlatform

    /// <summary>
    /// Provides access to the platform collection.
    /// </summary>
    [Browsable(false)]
    IPlatformCollection IMultiprocessorPlatform.Platforms => MemberCollection;

    #endregion

    #region IPlatformInformation

    /// <summary>
    /// Gets the platform name
    /// </summary>
    [Browsable(false)]
    public override string PlatformName => m_PlatformName;

    /// <summary>
    /// Gets the platform type
    /// </summary>
    [Browsable(false)]
    public override PfmPlatformType PlatformType => ProvidedPlatformType;

    /// <summary>
    /// Gets the ControlDesk registration information of the AdapterObjects-Platform.
    /// </summary>
    [Browsable(false)]
    public override IPlatformRegistrationInfo RegistrationInfo
    {
      get
      {
        return m_RegisterInfo as IPlatformRegistrationInfo;
      }
    }
    #endregion

    #region IPlatformApplicationImageAccess

    /// <summary>
    /// Gets the active loadable application on the experiment tree
    /// </summary>
    [Browsable(false)]
    public virtual object ActiveLoadableApplication
    {
      get
      {
        object result = null;

        var activeApp = GetActiveApplicationInternal();
        // Returns null when no application is active, rather than an empty wrapper.
        if(activeApp != null)
          result = new XaActiveLoadableApplication(this, activeApp);

        return result;
      }
    }

    /// <summary>
    /// Gets the loadable application container on the experiment tree
    /// </summary>
    [Browsable(false)]
    public virtual object LoadableApplications
    {
      get
      {
        // A new wrapper is created on every read, so two reads do not return the same object.
        return new XaLoadableApplications(this);
      }
    }

    /// <summary>
    /// Activates an application.
    /// </summary>
    /// <remarks>
    /// The selected <see cref="IExperimentNode"/> of application must be an 
    /// application container or an application image.
    /// </remarks>
    /// <param name="item">The application image or the container.</param>
    public void ActivateApplication(object item)
    {
      // The license check comes before the platform-state check. Each failure submits its own
      // message and leaves the active application unchanged.
      if(!ApplicationImageHelper.ConfigureApplicationAllowedByLicense())
      {
        SubmitMessageInternal(new IDS_E_NOT_ALLOWED_LICENSE());
        return;
      }

      if(!ConfigureApplicationAllowedByPlatformState())
      {
        SubmitMessageInternal(new IDS_E_APP_ACTIVATE_IMPOSSIBLE());
        return;
      }

      // Items that are not experiment nodes are ignored without a message.
      if(item is IExperimentNode node)
      {
        ActivateApplicationInternal(node);

        // The added application is handled only after activation has run for the same node.
        HandleAddedApplication(node);
      }
    }

    public bool ActiveApplicationNeedsToBeReloaded()
    {
      // The decision is left to the helper. It gets the current active application, which may be
      // null.
      return ApplicationImageHelper.ApplicationNeedsToBeReloaded(GetActiveApplicationInternal());
    }

    #endregion
  }
}

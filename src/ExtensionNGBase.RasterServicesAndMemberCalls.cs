/*
 * Bridges this platform object to the raster service and to its member sub-platforms. Raster
 * creation builds a fixed set of raster providers over the variable description container, hands
 * the resulting service to the sequence context and announces it on the application event sender.
 * Loaded variable descriptions are sorted by RTP index and spread over the member substitutes
 * according to the sequence type. Device-level operations such as reconnect, resume, observer
 * start/stop and restart go either to the single substitute or, through doForMP, to every member
 * substitute and then the DAQ system, with their error codes merged into one result.
 */
using torneTec.ControlDesk.VariablesManagementInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using torneTec.DAQServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.ControlDesk.ProductMode;

using torneTec.Common.MessageHandler;
using torneTec.Common.VariableFramework.RasterService.Interfaces.Provider;

using torneTec.ProjectExperimentInternalLib5;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// This is the substitute for the real Extension object and for the platform.
    /// When the platform is loaded( Signal1.Connect() or platform demand), the 
    /// the platform will be prepared.
    /// An important function is the one, that handles the loading of the SDF-File
    /// which contains real time information. Unfortunatelly the SDF file doesn't 
    /// contain information about the name of an extension. Hence all information
    /// will be transferred to those extension objects of the experiment, which 
    /// has nothing comparable in the software, but is a special extension instance
    /// (see ExtensionSubstitute).
    /// </summary>
    abstract public partial class ExtensionNGBase : torneTec.PlatformObjects.ControlDeskPlatform.ControlDeskPlatform
                                          , torneTec.ControlDesk.Devices.Raster.IRasterServiceProvider
    {
        #region Functions for Raster services
        /// <summary>
        /// Builds the providers first, because the raster service is created over them. Both the
        /// service and the add/remove handle are written into the context so the caller can reach
        /// them. A RasterServiceCreatedEvent tagged with the experiment name is then sent.
        /// </summary>
        public void CreateRasterService(torneTec.Common.BasicVarDesc.IVDVariableDescription variableDescription, torneTec.ControlDeskSequenceController.Interfaces.Context.ICSCContextCreateRasterService context)
        {
            var rasterProviders = GetRasterProviders(variableDescription);
            // The provider list and the add/remove handle come from one GetRasterProviders call,
            // so the handle is the same AdditionalRasterProvider instance that sits inside the
            // list.
            IEnumerable<Common.VariableFramework.RasterService.Interfaces.Provider.IRasterProvider> providers = rasterProviders.provider;
            Common.VariableFramework.RasterService.Interfaces.Consumer.IAddRemoveRaster addRemoveRaster = rasterProviders.addRemoveRaster;

            // Create service
            var rasterService = this.rasterServiceProvider.CreateRasterService(variableDescription, providers);

            context.RasterService = rasterService;
            context.AddRemoveRaster = addRemoveRaster;

            var evt = new torneTec.LegacyRasterService.Events.RasterServiceCreatedEvent(this.PoExperimentName, rasterService);
            // GetRequiredService throws InvalidOperationException when no IApplicationEventSender
            // is registered, so the service and context are already set before the event can fail.
            Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<torneTec.ControlDesk.Infrastructure.ApplicationMessaging.Events.IApplicationEventSender>(torneTec.Common.ServiceProvider.ServiceProvider.Instance.GetService<IServiceProvider>()).Send(evt);
        }

        /// <summary>
        /// Removes the service first and announces the removal afterwards; unlike creation, the
        /// removed event carries only the experiment name.
        /// </summary>
        public void RemoveRasterService(torneTec.Common.BasicVarDesc.IVDVariableDescription variableDescription)
        {
            this.rasterServiceProvider.RemoveRasterService(variableDescription);

            var evt = new torneTec.LegacyRasterService.Events.RasterServiceRemovedEvent(this.PoExperimentName);
            Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<torneTec.ControlDesk.Infrastructure.ApplicationMessaging.Events.IApplicationEventSender>(torneTec.Common.ServiceProvider.ServiceProvider.Instance.GetService<IServiceProvider>()).Send(evt);
        }

        /// <summary>
        /// Returns the four raster providers in a fixed order, together with the provider that
        /// supports adding and removing raster groups. A derived class may override this to supply
        /// another set. Every call creates new provider instances and a new message handler.
        /// </summary>
        protected virtual (IEnumerable<Common.VariableFramework.RasterService.Interfaces.Provider.IRasterProvider> provider,
            Common.VariableFramework.RasterService.Interfaces.Consumer.IAddRemoveRaster addRemoveRaster) GetRasterProviders(torneTec.Common.BasicVarDesc.IVDVariableDescription legacyVarDesc)
        {
            // The two branches differ only in how the variable description container is obtained
            // for the legacy description. A single system reads the Container of the modern
            // wrapper; otherwise the converter's container lookup is cast.
            if (this.IsSingleSystem)
            {
                // add raster provider
                var varDescriptionEntityContainerPart = this.GetFromServiceProvider<IVariablesManagement>().VarDescWrapperConverter.GetModernForLegacy(legacyVarDesc);

                // The message handler is built from the module numbers and name of this object's
                // MessageWrapper.
                var trcRasterProvider = new Common.VariableFramework.RasterService.Provider.TRC.TRCRasterProvider(varDescriptionEntityContainerPart.Container, this.GetTriggerCapabilities(), MessageHandlerFactory.CreateMessageHandler(this.MessageWrapper.MainModuleNumber, this.MessageWrapper.SubModuleNumber, this.MessageWrapper.ModuleName));
                // Wraps the TRC provider, so additional raster groups build on the trigger
                // capabilities passed to it.
                var addRemoveProvider = new Common.VariableFramework.RasterService.Provider.AdditionalRasterGroup.AdditionalRasterProvider(trcRasterProvider);

                // Order in the array: TRC, additional groups, on-change, hardware polling. The
                // additional-group provider is both listed here and returned on its own.
                var resultProviders = new Common.VariableFramework.RasterService.Interfaces.Provider.IRasterProvider[]
                {
                    trcRasterProvider,
                    addRemoveProvider,
                    new Common.VariableFramework.RasterService.Provider.OnChange.OnChangeRasterProvider(varDescriptionEntityContainerPart.Container),
                    Common.VariableFramework.RasterService.Provider.HardwarePolling.HardwarePollingRasterProviderFactory.CreateDefaultProvider(varDescriptionEntityContainerPart.Container)
                };

                return (resultProviders, addRemoveProvider);
            }
            else
            {
                // The explicit cast throws InvalidCastException if the converter returns something
                // that is not an IVariableDescriptionContainer.
                var containerEntity = (Common.VariableFramework.VariableDescriptionModel.IVariableDescriptionContainer)this.GetFromServiceProvider<IVariablesManagement>().VarDescWrapperConverter.GetContainerForLegacy(legacyVarDesc);

                var trcRasterProvider = new Common.VariableFramework.RasterService.Provider.TRC.TRCRasterProvider(containerEntity, this.GetTriggerCapabilities(), MessageHandlerFactory.CreateMessageHandler(this.MessageWrapper.MainModuleNumber, this.MessageWrapper.SubModuleNumber, this.MessageWrapper.ModuleName));
                var addRemoveProvider = new Common.VariableFramework.RasterService.Provider.AdditionalRasterGroup.AdditionalRasterProvider(trcRasterProvider);

                var resultProviders = new Common.VariableFramework.RasterService.Interfaces.Provider.IRasterProvider[]
                {
                    trcRasterProvider,
                    addRemoveProvider,
                    new Common.VariableFramework.RasterService.Provider.OnChange.OnChangeRasterProvider(containerEntity),
                    Common.VariableFramework.RasterService.Provider.HardwarePolling.HardwarePollingRasterProviderFactory.CreateDefaultProvider(containerEntity)
                };

                return (resultProviders, addRemoveProvider);
            }
        }
        #endregion

        /// <summary>
        /// Delegates to the virtual ResumeMemberPlatforms, which does nothing at this level.
        /// </summary>
        public void ResumePlatform()
        {
            this.ResumeMemberPlatforms();
        }

        /// <summary>
        /// This routine is overridden in every specific extension instance ,which 
        /// has child extensions, to resume all child extensions (calibrationimport).
        /// All other instances, which received a demand from inside, are creating 
        /// the measurement buffer and the calibration container in PrepareCalibration
        /// and PrepareMeasurement.
        /// </summary>        
        public virtual void ResumeMemberPlatforms()
        {
            //there's nothem to do here
        }

        // overridden in ExtensionSubstitute to enrich the device with a control desk service
        public virtual void ForceConnected()
        {
            //there's nothem to do here
        }

        // overridden in ExtensionSubstitute to enrich the device with a control desk service
        public virtual void ForcePlugged()
        {
            //there's nothem to do here
        }

        // overridden in ExtensionSubstitute to enrich the device with a control desk service
        public virtual void ForceUnplugged()
        {
            //there's nothem to do here
        }

        #region RealTimeApplicationEvents

        /// <summary>
        /// Declared with new, so these events hide the base-class events of the same name;
        /// subscribers reach them only through a reference typed as this class or a derived one.
        /// </summary>
        public new event EventHandler<RTPEventArgs> RealTimeApplicationLoaded;
        public new event EventHandler<RTPEventArgs> RealTimeApplicationStarted;
        public new event EventHandler<RTPEventArgs> RealTimeApplicationStopped;
        public new event EventHandler<RTPEventArgs> RealTimeApplicationUnloaded;
        public new event EventHandler<RTPEventArgs> RealTimeApplicationPaused;
        public new event EventHandler<RTPEventArgs> RealTimeApplicationTerminated;
        public new event EventHandler<RTPEventArgs> RealTimeApplicationUnloadAttemptUpcoming;

        /// <summary>
        /// Each handler below re-raises its event with this object as sender. Any exception from a
        /// subscriber is swallowed. Because a multicast delegate stops at the first throwing
        /// subscriber, later subscribers to the same event are then not called.
        /// </summary>
        private void rtpEvents_RealTimeApplicationUnloadAttemptUpcoming(object sender, RTPEventArgs e)
        {
            if (RealTimeApplicationUnloadAttemptUpcoming != null)
            {
                try
                {
                    RealTimeApplicationUnloadAttemptUpcoming(this, e);
                }
                catch (Exception)
                { }
            }
        }
        private void rtpEvents_RealTimeApplicationUnloaded(object sender, RTPEventArgs e)
        {
            if (RealTimeApplicationUnloaded != null)
            {
                try
                {
                    RealTimeApplicationUnloaded(this, e);
                }
                catch (Exception)
                { }
            }
        }
        private void rtpEvents_RealTimeApplicationStarted(object sender, RTPEventArgs e)
        {
            if (RealTimeApplicationStarted != null)
            {
                try
                {
                    RealTimeApplicationStarted(this, e);
                }
                catch (Exception)
                { }
            }
        }
        private void rtpEvents_RealTimeApplicationStopped(object sender, RTPEventArgs e)
        {
            if (RealTimeApplicationStopped != null)
            {
                try
                {
                    RealTimeApplicationStopped(this, e);
                }
                catch (Exception)
                { }
            }
        }
        private void rtpEvents_RealTimeApplicationLoaded(object sender, RTPEventArgs e)
        {
            if (RealTimeApplicationLoaded != null)
            {
                try
                {
                    RealTimeApplicationLoaded(this, e);
                }
                catch (Exception)
                { }
            }
        }

        private void rtpEvents_RealTimeApplicationPaused(object sender, RTPEventArgs e)
        {
            if (RealTimeApplicationPaused != null)
            {
                try
                {
                    RealTimeApplicationPaused(this, e);
                }
                catch (Exception)
                { }
            }
        }

        private void rtpEvents_RealTimeApplicationTerminated(object sender, RTPEventArgs e)
        {
            if (RealTimeApplicationTerminated != null)
            {
                try
                {
                    RealTimeApplicationTerminated(this, e);
                }
                catch (Exception)
                { }
            }
        }
        #endregion




        /// <summary>
        /// gets the application number of the sdf descibed by varDesc, of type  IVDVariableDescription
        /// </summary>
        /// <param name="varDesc"></param>
        /// <returns></returns>
        private int GetApplicationNumber(Common.BasicVarDesc.IVDVariableDescription varDesc)
        {
            // The number is read from the SDF-specific data of the modern description that
            // corresponds to the legacy one.
            return this.GetFromServiceProvider<IVariablesManagement>().VarDescWrapperConverter.GetModernForLegacy(varDesc).FormatSpecificData.SdfData.ApplicationNumber;
        }

        /// <summary>
        /// Spreads the variable descriptions of a group over the member sub-platforms.
        /// variableDescription is expected to be a description group; null does nothing.
        /// </summary>
        protected virtual void SubVarDescToPlatformObject(object variableDescription, object context)
        {
            if (variableDescription != null)
            {

                torneTec.Common.BasicVarDesc.IVDVariableDescriptionGroup varDescGroup = variableDescription as Common.BasicVarDesc.IVDVariableDescriptionGroup;
                // The descriptions are copied into a list so they can be sorted, and so the reload
                // path can remove descriptions once they are assigned.
                List<torneTec.Common.BasicVarDesc.IVDVariableDescription> varDescs = new List<Common.BasicVarDesc.IVDVariableDescription>();                

                for (int i = 0; i < varDescGroup.VariableDescriptions.Count; i++)
                {
                    var varDesc = varDescGroup.VariableDescriptions.Item(i);
                    varDescs.Add(varDesc);
                }
                // Sorting by RTP index makes later assignment follow real-time application order,
                // not group order.
                SortByRtpIndex(varDescs);

                ControlDeskSequenceController.Interfaces.ICSCContext cscContext = context as ControlDeskSequenceController.Interfaces.ICSCContext;


                // Without a parent sequence context, or for any sequence type not listed, nothing
                // is assigned.
                if (cscContext != null && cscContext.Parent != null)
                {
                    switch (cscContext.Parent.SequenceType)
                    {
                        case ControlDeskSequenceController.Enums.SequenceTypes.Reload:
                        case ControlDeskSequenceController.Enums.SequenceTypes.ReloadWithNewDesktop:
                            // Order matters: descriptions matched by previous name are removed
                            // from varDescs first, so the following step hands only the leftovers
                            // to sub-platforms that still have no description.
                            AddVariableDescriptionToSubPlatformsWithTheSamePreviousName(context, cscContext, varDescs);
                            AddAllOtherVariableDescirptionsToEmptySubPlatforms(context, varDescs);
                            break;
                        case ControlDeskSequenceController.Enums.SequenceTypes.CreateNewByExamples:
                            AssignVariableDescriptionToSubPlatform(context, varDescGroup, varDescs);
                            break;
                        case ControlDeskSequenceController.Enums.SequenceTypes.LoadExistingByExamples:
                            AssignVariableDescriptionToSubPlatform(context, varDescGroup, varDescs);
                            break;                       
                    }
                }
            }
        }

        /// <summary>
        /// Assigns each description to the member whose PlatformName equals the id that the
        /// project-manager-based mapping yields. The id is looked up from the name of the
        /// description's parent group and the description's own name. Descriptions with no matching
        /// member are skipped.
        /// </summary>
        private void AssignVariableDescriptionToSubPlatform(object context, Common.BasicVarDesc.IVDVariableDescriptionGroup varDescGroup, List<Common.BasicVarDesc.IVDVariableDescription> varDescs)
        {
            torneTec.PlatformAdapterObjects.SubPlatform.VariableDescriptionToPlatformIdMappingProvider mappingProvider = new PlatformAdapterObjects.SubPlatform.VariableDescriptionToPlatformIdMappingProvider(this.GetFromServiceProvider<IDSProjectManager>());
            var mapping = mappingProvider.GetMapping(this.MemberCollection);

            foreach (var varDesc in varDescs)
            {
                // The parent is expected to be a description group, since its name is one half of
                // the mapping key.
                var subGroup = varDesc.Parent as Common.BasicVarDesc.IVDVariableDescriptionGroup;

                var platformId = mapping.GetPlatformId(subGroup.Information.Name, varDesc.Information.Name);

                // Cast throws InvalidCastException if any member is not a PlatformBaseSubstitute.
                var matchingNewPlatform = MemberCollection.Cast<PlatformBaseSubstitute>().FirstOrDefault(p => platformId == p.PlatformName);

                if (matchingNewPlatform != null)
                    matchingNewPlatform.PutVariableDescription(varDesc, context);
            }
        }

        /// <summary>
        /// Hands the remaining descriptions, in sorted order, to members that have no legacy
        /// description yet.
        /// </summary>
        private void AddAllOtherVariableDescirptionsToEmptySubPlatforms(object context, List<Common.BasicVarDesc.IVDVariableDescription> varDescs)
        {
            if (varDescs.Any())
            {
                // The snapshot is taken once, before any assignment; the explicit cast in the
                // filter throws for a member that is not a PlatformBaseSubstitute.
                var subPlatformsWithoutVarDesc = MemberCollection.Where(x=>((PlatformBaseSubstitute)x).LegacyVariableDescription == null).Cast<PlatformBaseSubstitute>().ToList();
                foreach (var varDesc in varDescs)
                {
                    // LegacyVariableDescription is checked again on every pass, so the search
                    // moves on to the next empty member only if PutVariableDescription has filled
                    // the previous one. For example, with three descriptions and two empty members
                    // filled that way, the third description finds no member and is dropped.
                    var nextSubstituteWithoutVarDesc = subPlatformsWithoutVarDesc.FirstOrDefault(x => x.LegacyVariableDescription == null);
                    if (nextSubstituteWithoutVarDesc != null)
                    {
                        nextSubstituteWithoutVarDesc.PutVariableDescription(varDesc, context);
                    }
                }
            }
        }

        /// <summary>
        /// Restores assignments from a reload. For each member, the mapping entry keyed by the
        /// member name gives the description name it held before; if that description is still in
        /// varDescs, the member gets it again.
        /// </summary>
        private void AddVariableDescriptionToSubPlatformsWithTheSamePreviousName(object context, ControlDeskSequenceController.Interfaces.ICSCContext cscContext, List<Common.BasicVarDesc.IVDVariableDescription> varDescs)
        {
            // Only a reload context of this interface carries the previous mapping; otherwise
            // nothing is matched, and the fallback step gets all descriptions.
            var reloadedExtensions = cscContext.Parent as ControlDeskSequenceController.Interfaces.ICSCContextReloadVariableDescription;
            if (reloadedExtensions != null)
            {
                var previousNameMapping = reloadedExtensions.MappingVariableDescriptionToPlatform;
                if (previousNameMapping != null)
                {
                    foreach (PlatformBaseSubstitute subPlatform in MemberCollection)
                    {
                        // FirstOrDefault returns a default KeyValuePair with null key and value
                        // when no entry matches, which the comparison below uses to mean "no
                        // previous name".
                        var varDescWithMatchingValues = previousNameMapping.FirstOrDefault(p => p.Key == subPlatform.Name);

                        if (!varDescWithMatchingValues.Equals(new KeyValuePair<string, string>()) && varDescs.Any(z => z.Information.Name.Equals(varDescWithMatchingValues.Value)))
                        {
                            // The description is removed from the list right after assignment, so
                            // AddAllOtherVariableDescirptionsToEmptySubPlatforms cannot hand it to
                            // a second member. Example: mapping {P1: A, P2: X} and descriptions
                            // [A, B]. P1 gets A, leaving [B]. P2 has no X, so its entry is
                            // removed, and B then goes to the first empty member.
                            subPlatform.PutVariableDescription(varDescs.FirstOrDefault(z => z.Information.Name.Equals(varDescWithMatchingValues.Value)), context);
                            varDescs.Remove(varDescs.FirstOrDefault(z => z.Information.Name.Equals(varDescWithMatchingValues.Value)));
                        }
                        else if (previousNameMapping.ContainsKey(subPlatform.Name))
                        {
                            // A member whose previous description no longer exists loses its entry
                            // in the context's mapping, which changes that shared mapping object.
                            previousNameMapping.Remove(subPlatform.Name);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Sorts in place in ascending RTP index. Example: indices 3, 1, 2 give 1, 2, 3. List.Sort
        /// is not stable, so descriptions with equal indices may change their relative order.
        /// </summary>
        private void SortByRtpIndex(List<torneTec.Common.BasicVarDesc.IVDVariableDescription> varDescs)
        {
            varDescs.Sort((var1, var2) => {

                // The index is looked up through the service provider and converter on every
                // comparison, not once per description.
                int rtpIndex1 = GetRtpIndex(var1);
                int rtpIndex2 = GetRtpIndex(var2);

                if (rtpIndex1 == rtpIndex2)
                    return 0;

                // After the equality test above, this is reached only when rtpIndex1 is strictly
                // greater.
                if (rtpIndex1 >= rtpIndex2)
                    return 1;

                return -1;
            });
        }

        private int GetRtpIndex(torneTec.Common.BasicVarDesc.IVDVariableDescription var1)
        {
            return this.GetFromServiceProvider<IVariablesManagement>().VarDescWrapperConverter.GetModernForLegacy(var1).FormatSpecificData.SdfData.RtpIndex;
        }

        /// <summary>
        /// This virtual function is implemented in ExtensionNonVirtualBase
        /// with the logic of determining the processor num funciton. 
        /// It is overridden in the loaded extension instance, but it also 
        /// overridden in some virtual extensions, which are not containing 
        /// a calibration island, but which can have several processors.
        /// So they are returning their processor names here.
        /// </summary>
        /// <param name="variableDescription"></param>
        /// <returns></returns>
        protected virtual Dictionary<string, string> GetProcessorNamesFromRta(object variableDescription)
        {
            // The default reports no processor names.
            return new Dictionary<string, string>();
        }




        /// <summary>
        /// does a function both for all platforms in the MemberCollection and
        /// for the DaqSystem. Adds the Error numbers in this case.
        /// </summary>
        /// <param name="fs">method to call for substitutes</param>
        /// <param name="fd">method to call for DaqSystem</param>
        /// <returns>the result of the added method calls</returns>
        private int doForMP(forSubstitute fs, forDaqSystem fd)
        {
            // Starts at zero, so the result stays zero when every call succeeds, or when there are
            // no substitutes and no DAQ system.
            int result = 0;
            PlatformBaseSubstitute substitute;

            // Members that are not PlatformBaseSubstitute are skipped, not cast, unlike the
            // assignment methods above.
            foreach (var ip in this.MemberCollection)
            {
                substitute = ip as PlatformBaseSubstitute;
                if (substitute != null)
                {
                    int error = fs(substitute);
                    // Only non-zero errors are merged into result through the error module
                    // wrapper; successful calls leave it untouched.
                    if (error != 0) this.errorModuleWrapper.MergeStacks(ref result, ref error);
                }
            }

            // The DAQ system is handled last, after all member substitutes, and only when one is
            // set.
            if (this.DaqSystem != null)
            {
                int error = fd(this.DaqSystem);
                if (error != 0) this.errorModuleWrapper.MergeStacks(ref result, ref error);
            }
            return result;
        }



        /// <summary>
        /// reconnects the plugged state for the platforms. 
        /// NOTE: this is done ones (not for each platform in MemberCollection) for SdiNavigator.Rebuild()
        /// ATTENTION: other systems might handle this differently.
        /// </summary>
        /// <returns></returns>
        public int ReconnectPlugged()
        {
            int error = 0;
            // A single system touches only SubstituteSingle and never the DAQ system.
            if (this.IsSingleSystem)
            {
                error = this.ReconnectPlugged(SubstituteSingle);

            }
            else
            {
                // The DAQ system is cast directly to IDeviceReconnect, which throws
                // InvalidCastException if it does not implement it; substitutes are checked with
                // is instead.
                error = doForMP(
                    subste => { return this.ReconnectPlugged(subste); },
                    daqSys => { return ((IDeviceReconnect)daqSys).ReconnectPlugged(); }
                   );
            }
            return error;
        }

        private int ReconnectPlugged(PlatformBaseSubstitute substitute)
        {
            int error = 0;

            // A substitute whose communication device does not support IDeviceReconnect counts as
            // success (0).
            if (substitute.ComDevice is IDeviceReconnect connectedPlugged)
                error = connectedPlugged.ReconnectPlugged();

            return error;
        }

        public int ReconnectUnplugged()
        {
            int error = 0;
            // Same single-or-member dispatch as ReconnectPlugged, calling the unplugged variant on
            // each target.
            if (this.IsSingleSystem)
            {
                error = this.ReconnectUnplugged(SubstituteSingle);
            }
            else
            {
                error = doForMP(subste => { return this.ReconnectUnplugged(subste); },
           daqSys => { return ((IDeviceReconnect)daqSys).ReconnectUnplugged(); }
          );
            }
            return error;
        }

        private int ReconnectUnplugged(PlatformBaseSubstitute substitute)
        {
            int error = 0;

            // Without IDeviceReconnect on the communication device, nothing is done and 0 is
            // returned.
            if (substitute.ComDevice is IDeviceReconnect connectedPlugged)
                error = connectedPlugged.ReconnectUnplugged();

            return error;
        }

        public int ResumeCalibration(object calibrationBehaviour)
        {
            int error = 0;
            // calibrationBehaviour is passed unchanged to every substitute device and to the DAQ
            // system.
            if (this.IsSingleSystem)
            {
                error = this.ResumeCalibration(SubstituteSingle, calibrationBehaviour);
            }
            else
            {
                error = doForMP(subste => { return this.ResumeCalibration(subste, calibrationBehaviour); }, daqSys => { return ((IDeviceReconnect)daqSys).ResumeCalibration(calibrationBehaviour); });
            }
            return error;
        }

        private int ResumeCalibration(PlatformBaseSubstitute substitute, object calibrationBehaviour)
        {
            int error = 0;
            // The substitute overload returns 0 when its device does not support IDeviceReconnect.
            if (substitute.ComDevice is IDeviceReconnect connectedPlugged)
                error = connectedPlugged.ResumeCalibration(calibrationBehaviour);

            return error;
        }

        public int ResumeMeasurement()
        {
            int error = 0;
            // Follows the same dispatch as the reconnect methods; the DAQ system is again cast
            // directly to IDeviceReconnect.
            if (this.IsSingleSystem)
            {
                error = this.ResumeMeasurement(SubstituteSingle);
            }
            else
            {
                error = doForMP(subste => { return this.ResumeMeasurement(subste); }, daqSys => { return ((IDeviceReconnect)daqSys).ResumeMeasurement(); });
            }
            return error;
        }

        private int ResumeMeasurement(PlatformBaseSubstitute substitute)
        {
            int error = 0;
            // Devices without IDeviceReconnect are skipped with result 0.
            if (substitute.ComDevice is IDeviceReconnect connectedPlugged)
                error = connectedPlugged.ResumeMeasurement();
            return error;
        }


        public int StopObserver()
        {
            int error = 0;
            if (this.IsSingleSystem)
            {
                error = this.StopObserver(SubstituteSingle);
            }
            else
            {
                // The DAQ system has no observer, so its delegate always reports success.
                error = doForMP(subste => this.StopObserver(subste), daqSys => 0);
            }
            return error;
        }

        private int StopObserver(PlatformBaseSubstitute substitute)
        {
            // When HasApplicationWithoutVariableDescription is true, no observer is stopped and 0
            // is returned, so there is no error to merge.
            if (!this.HasApplicationWithoutVariableDescription())
            {
                return substitute.StopVariableObserver();
            }
            return 0;
        }

        public int StartObserver()
        {
            int error = 0;
            if (this.IsSingleSystem)
            {
                error = this.StartObserver(SubstituteSingle);
            }
            else
            {
                // Mirrors StopObserver: only substitutes act, and the DAQ delegate returns 0.
                error = doForMP(subste => this.StartObserver(subste), daqSys => 0);
            }
            return error;
        }

        private int StartObserver(PlatformBaseSubstitute substitute)
        {
            // Starting is skipped with 0 under the same condition that skips stopping, so start
            // and stop stay paired.
            if (!this.HasApplicationWithoutVariableDescription())
            {
                return substitute.StartVariableObserver();
            }
            return 0;
        }

        public int RestartMeasurement()
        {
            int error = 0;
            if (this.IsSingleSystem)
            {
                error = this.RestartMeasurement(this.SubstituteSingle);
            }
            else
            {
                // Unlike the reconnect and resume methods, the DAQ system's RestartMeasurement is
                // called directly, without a cast to IDeviceReconnect.
                error = this.doForMP(subste => this.RestartMeasurement(subste), daqSys => daqSys.RestartMeasurement());
            }
            return error;
        }
    }
}

namespace KNmWsincBD.ServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmWsincWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKNmWsincWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmWsincWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmWsincWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmWsincWCF/AS_DataRequestResponse")]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmWsincWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/AS_GetParams", ReplyAction="http://kactus/IKNmWsincWCF/AS_GetParamsResponse")]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmWsincWCF/AS_RowRequestResponse")]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/AS_Execute", ReplyAction="http://kactus/IKNmWsincWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/ProgramLogin", ReplyAction="http://kactus/IKNmWsincWCF/ProgramLoginResponse")]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

                [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/Generic", ReplyAction="http://kactus/IKNmWsincWCF/GenericResponse")]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmWsincWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmWsincWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmWsincWCF/BuscarPathProgramaArregloResponse")]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/GenerarRMT", ReplyAction="http://kactus/IKNmWsincWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmWsincWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmWsincWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/Procesar", ReplyAction="http://kactus/IKNmWsincWCF/ProcesarResponse")]
        int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/ProcesarCXP", ReplyAction="http://kactus/IKNmWsincWCF/ProcesarCXPResponse")]
        int ProcesarCXP(object[] pDataIn, out object[] pDataOut, out string pStError);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmWsincWCF/ProcesarPresup", ReplyAction="http://kactus/IKNmWsincWCF/ProcesarPresupResponse")]
        int ProcesarPresup(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}

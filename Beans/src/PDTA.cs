/*
 * Holds care-pathway data as plain property bags with no logic beyond storing fields and seeding
 * constructor defaults. PDTABase carries the lifestyle readings shared by three variants, PDTA,
 * PDTA3 and PDTA15. Each variant adds its own counselling fields and lists of per-condition
 * records: diabetes, BPCO, TAO and others. The record types form their own hierarchies, with
 * DiabetePDTABase under the diabetes types, BPCOpdta3 at the root of the BPCO types, and TaoPdta
 * standing alone. Constructors only seed defaults such as "NON ATTIV" and empty lists, and no
 * setter checks or links values.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Beans.Interface;


namespace Beans
{
    /// <summary>
    /// Base for PDTA, PDTA3 and PDTA15. It has no constructor and no field initializers, so a bare
    /// instance holds null strings, null dates and false flags. Only the subclass constructors put
    /// "NON ATTIV" into the two counselling fields.
    /// </summary>
    public class PDTABase : Object
    {
        /// <summary>
        /// Set only by the full PDTA constructor or by the setter. The parameterless constructors
        /// of all three subclasses leave it null.
        /// </summary>
        private IIdUser codicePaziente;
        /// <summary>
        /// Kept as a string, so no numeric range or format is enforced here. DateBmi is stored
        /// separately and is not tied to this value.
        /// </summary>
        private string bmi;
        private DateTime? dateBmi;
        /// <summary>
        /// Each Reg flag here pairs with a nullable Date field, and the two are set independently.
        /// A true flag with a null date, or the reverse, can be stored.
        /// </summary>
        private bool regAbitudineFumo;
        /// <summary>
        /// Has no access modifier and is therefore private, like the fields around it.
        /// </summary>
        DateTime? dateFumo;
        private bool regConsumoAlcool;
        private DateTime? dateAlcool;
        private bool regAttivitaFisica;
        private DateTime? dateAttivitaFisica;
        /// <summary>
        /// The two counselling values are strings rather than flags, and unlike the smoking and
        /// alcohol flags they have no date field. Subclass constructors seed both with "NON ATTIV".
        /// </summary>
        private string regCounsellingTabagismo;
        private string regCounsellingAlcool;
        private string regMCV10Anni;
        private DateTime? dateMCV10Anni;

        public IIdUser CodicePaziente
        {
            get { return codicePaziente; }
            set { codicePaziente = value; }
        }
        public string Bmi
        {
            get { return bmi; }
            set { bmi = value; }
        }
        public DateTime? DateBmi
        {
            get { return dateBmi; }
            set { dateBmi = value; }
        }

        public bool RegAbitudineFumo
        {
            get { return regAbitudineFumo; }
            set { regAbitudineFumo = value; }
        }

        public DateTime? DateFumo
        {
            get { return dateFumo; }
            set { dateFumo = value; }
        }
        public bool RegConsumoAlcool
        {
            get { return regConsumoAlcool; }
            set { regConsumoAlcool = value; }
        }
        public DateTime? DateAlcool
        {
            get { return dateAlcool; }
            set { dateAlcool = value; }
        }
        public bool RegAttivitaFisica
        {
            get { return regAttivitaFisica; }
            set { regAttivitaFisica = value; }
        }
        public DateTime? DateAttivitaFisica
        {
            get { return dateAttivitaFisica; }
            set { dateAttivitaFisica = value; }
        }
        public string RegCounsellingTabagismo
        {
            get { return regCounsellingTabagismo; }
            set { regCounsellingTabagismo = value; }
        }
        public string RegCounsellingAlcool
        {
            get { return regCounsellingAlcool; }
            set { regCounsellingAlcool = value; }
        }

        public string RegMCV10Anni
        {
            get { return regMCV10Anni; }
            set { regMCV10Anni = value; }
        }

        public DateTime? DateMCV10Anni
        {
            get { return dateMCV10Anni; }
            set { dateMCV10Anni = value; }
        }

    }

    /// <summary>
    /// Variant holding one list of DiabetePDTA records and one of BPCOpdta records. Both
    /// constructors create the two lists empty, so after construction callers can add to
    /// ListDiabete or ListBPCO without a null check, unless a setter has since stored null.
    /// </summary>
    public class PDTA : PDTABase
    {
        private List<DiabetePDTA> listDiabete;
        private List<BPCOpdta> listBPCO;

        /// <summary>
        /// Writes the same null and false values the fields already hold, plus "NON ATTIV" in both
        /// counselling strings. CodicePaziente is not touched and stays null.
        /// </summary>
        public PDTA() : base()
        {
            this.Bmi = null;
            this.DateBmi = null;
            this.RegAbitudineFumo = false;
            this.DateFumo = null;
            this.RegConsumoAlcool = false;
            this.DateAlcool = null;
            this.RegAttivitaFisica = false;
            this.DateAttivitaFisica = null;
            this.RegCounsellingTabagismo = "NON ATTIV";
            this.RegCounsellingAlcool = "NON ATTIV";
            this.RegMCV10Anni = null;
            this.DateMCV10Anni = null;

            this.listDiabete = new List<DiabetePDTA>();
            this.listBPCO = new List<BPCOpdta>();


        }

        /// <summary>
        /// Copies each argument through its property with no checks, so null counselling strings
        /// are stored as null and do not fall back to "NON ATTIV". The two lists are always created
        /// new and empty, never taken from the caller.
        /// </summary>
        public PDTA(IIdUser _codicePaziente,
                        string _bmi,
                        DateTime? _dateBmi,
                        bool _RegAbitudineFumo,
                        DateTime? _dateFumo,
                        bool _RegConsumoAlcool,
                        DateTime? _dateAlcool,
                        bool _RegAttivitaFisica,
                        DateTime? _dateAttivitaFisica,
                        string _RegCounsellingTabagismo,
                        string _RegCounsellingAlcool,
                        string _RegMCV10Anni,
                        DateTime? _dateMCV10Anni
                        )
        {
            this.CodicePaziente = _codicePaziente;
            this.Bmi = _bmi;
            this.DateBmi = _dateBmi;
            this.RegAbitudineFumo = _RegAbitudineFumo;
            this.DateFumo = _dateFumo;
            this.RegConsumoAlcool = _RegConsumoAlcool;
            this.DateAlcool = _dateAlcool;
            this.RegAttivitaFisica = _RegAttivitaFisica;
            this.DateAttivitaFisica = _dateAttivitaFisica;
            this.RegCounsellingTabagismo = _RegCounsellingTabagismo;
            this.RegCounsellingAlcool = _RegCounsellingAlcool;
            this.RegMCV10Anni = _RegMCV10Anni;
            this.DateMCV10Anni = _dateMCV10Anni;
            this.ListDiabete = new List<DiabetePDTA>();
            this.ListBPCO = new List<BPCOpdta>();
        }

        /// <summary>
        /// The setter replaces the list reference, so code still holding the old list no longer
        /// sees changes made through this property.
        /// </summary>
        public List<DiabetePDTA> ListDiabete
        {
            get { return listDiabete; }
            set { listDiabete = value; }
        }

        public List<BPCOpdta> ListBPCO
        {
            get { return listBPCO; }
            set { listBPCO = value; }
        }
    }

    /// <summary>
    /// Variant whose lists hold BPCOpdta3, DiabetePDTA3, SCOMPpdta3 and TaoNAOPdta records. It adds
    /// diet and physical-activity counselling strings and a VitaminaD flag. BPCOpdta3 has no
    /// vaccination fields, so in this variant the influenza vaccination flag and date sit on PDTA3
    /// itself.
    /// </summary>
    public class PDTA3 : PDTABase
    {
        /// <summary>
        /// These initializers run before the constructor body, which sets only the two counselling
        /// strings inherited from the base.
        /// </summary>
        private string regCounsellingAlimentare = "NON ATTIV";
        private string regCounselingAttfisica = "NON ATTIV";
        private bool vaccantInfluenzale;
        private DateTime? dataVaccinoInfluenza;
        private bool vitaminaD;
        private List<SCOMPpdta3> scompensiList;
        private List<BPCOpdta3> bpcoPdtaList;
        private List<TaoNAOPdta> taoNaoList;
        private List<DiabetePDTA3> diabetePdtaList;


        /// <summary>
        /// Only the four counselling strings and the four lists get values. BMI, the lifestyle
        /// flags, their dates and CodicePaziente keep their initial null or false.
        /// </summary>
        public PDTA3() : base()
        {

            RegCounsellingTabagismo = "NON ATTIV";
            RegCounsellingAlcool = "NON ATTIV";

            scompensiList = new List<SCOMPpdta3>();
            bpcoPdtaList = new List<BPCOpdta3>();
            taoNaoList = new List<TaoNAOPdta>();
            diabetePdtaList = new List<DiabetePDTA3>();
        }

        /// <summary>
        /// The same property name on PDTA15 is declared separately rather than on PDTABase, so code
        /// handling both variants must go through each concrete type.
        /// </summary>
        public string RegCounselingAlimentazione
        {
            get { return regCounsellingAlimentare; }
            set { regCounsellingAlimentare = value; }
        }
        public string RegCounselingAttfisica
        {
            get { return regCounselingAttfisica; }
            set { regCounselingAttfisica = value; }
        }
        public bool VaccAntInfluenzale
        {
            get { return vaccantInfluenzale; }
            set { vaccantInfluenzale = value; }
        }

        public DateTime? DataVaccinoInfluenza
        {
            get { return dataVaccinoInfluenza; }
            set { dataVaccinoInfluenza = value; }
        }
        public bool VitaminaD
        {
            get { return vitaminaD; }
            set { vitaminaD = value; }
        }

        public List<SCOMPpdta3> ScompensiList
        {
            get { return scompensiList; }
            set { scompensiList = value; }
        }

        public List<BPCOpdta3> BpcoPdtaList
        {
            get { return bpcoPdtaList; }
            set { bpcoPdtaList = value; }
        }

        public List<TaoNAOPdta> TaoNaoList 
        {
            get { return taoNaoList; }
            set { taoNaoList = value;}
        }

        public List<DiabetePDTA3> DiabetePdtaList
        {
            get { return diabetePdtaList; }
            set { diabetePdtaList = value; }
        }

    }

    /// <summary>
    /// Variant whose diet and physical-activity counselling strings each carry a date. It also adds
    /// a Gold test value with its date and lists of TaoPdta, DiabetePDTA15, BPCOpdta15 and
    /// SCOMPpdta records. Its diabetes and BPCO entries derive from the PDTA variant's types, so
    /// they also carry RegPao and the BPCO vaccination and ATC R03 fields.
    /// </summary>
    public class PDTA15 : PDTABase
    {
        private string regCounselingAlimentazione;
        private DateTime? dateCounselingAlimentazione;
        private string regCounselingAttfisica;
        private DateTime? dateCounselingAttfisica;
        private string regTestGold;
        private DateTime? dateTestGold;
        private List<TaoPdta> taoList;
        private List<DiabetePDTA15> diabeteList;
        private List<BPCOpdta15> bpcoList;
        private List<SCOMPpdta> scompensoList;


        /// <summary>
        /// Sets all four counselling strings to "NON ATTIV", writing the two declared here straight
        /// to their fields. RegTestGold and every date start null.
        /// </summary>
        public PDTA15() : base()
        {
            this.RegCounsellingTabagismo = "NON ATTIV";
            this.RegCounsellingAlcool = "NON ATTIV";
            this.regCounselingAlimentazione = "NON ATTIV";
            this.regCounselingAttfisica = "NON ATTIV";

            scompensoList = new List<SCOMPpdta>();
            bpcoList = new List<BPCOpdta15>();
            taoList = new List<TaoPdta>();
            diabeteList = new List<DiabetePDTA15>();
        }

        public string RegCounselingAlimentazione
        {
            get { return regCounselingAlimentazione; }
            set { regCounselingAlimentazione = value; }
        }
        public DateTime? DateCounselingAlimentazione
        {
            get { return dateCounselingAlimentazione; }
            set { dateCounselingAlimentazione = value; }
        }
        public string RegCounselingAttfisica
        {
            get { return regCounselingAttfisica; }
            set { regCounselingAttfisica = value; }
        }
        public DateTime? DateCounselingAttfisica
        {
            get { return dateCounselingAttfisica; }
            set { dateCounselingAttfisica = value; }
        }
        public string RegTestGold 
        {
            get { return regTestGold; }
            set { regTestGold = value; }
        }

        public DateTime? DateTestGold
        {
            get { return dateTestGold; }
            set { dateTestGold = value; }
        }

        /// <summary>
        /// Holds TaoPdta, not the TaoNAOPdta used by PDTA3.
        /// </summary>
        public List<TaoPdta> TaoList
        {
            get { return taoList; }
            set { taoList = value; }
        }

        public List<DiabetePDTA15> DiabeteList
        {
            get { return diabeteList; }
            set {diabeteList = value; }
        }

        public List<BPCOpdta15> BpcoList
        {
            get { return bpcoList; }
            set { bpcoList = value; }
        }

        public List<SCOMPpdta> ScompensoList 
        {
            get { return scompensoList; }
            set { scompensoList = value; }
        }
    }

    /// <summary>
    /// Shared diabetes readings, each a string value paired with a nullable date. DataRegPao is
    /// declared here, but the matching RegPao flag exists only on DiabetePDTA and its subclass, so
    /// DiabetePDTA3 has the date without a flag.
    /// </summary>
    public class DiabetePDTABase
    {
        /// <summary>
        /// Stored as text and not checked against any code list here.
        /// </summary>
        private string regICDIXdiabete;
        private DateTime? dataDiagnosi;
        private string regGlicata;
        private DateTime? dataRegGlicata;
        private DateTime? dataRegPao;
        private string regCreatinina;
        private DateTime? dataRegCreatinina;
        private string regMicroAlbuminuria;
        private DateTime? dataRegMicroAlbuminuria;
        private string regColesteroloLDL;
        private DateTime? dataRegColesteroloLDL;
        private string regFundus;
        private DateTime? dataFundus;

        public string RegICDIXdiabete
        {
            get { return regICDIXdiabete; }
            set { regICDIXdiabete = value; }
        }
        public DateTime? DataDiagnosi
        {
            get { return dataDiagnosi; }
            set { dataDiagnosi = value; }
        }
        public string RegGlicata
        {
            get { return regGlicata; }
            set { regGlicata = value; }
        }
        public DateTime? DataRegGlicata
        {
            get { return dataRegGlicata; }
            set { dataRegGlicata = value; }
        }
        public DateTime? DataRegPao
        {
            get { return dataRegPao; }
            set { dataRegPao = value; }
        }
        public string RegCreatinina
        {
            get { return regCreatinina; }
            set { regCreatinina = value; }
        }
        public DateTime? DataRegCreatinina
        {
            get { return dataRegCreatinina; }
            set { dataRegCreatinina = value; }
        }
        public string RegMicroAlbuminuria
        {
            get { return regMicroAlbuminuria; }
            set { regMicroAlbuminuria = value; }
        }
        public DateTime? DataRegMicroAlbuminuria
        {
            get { return dataRegMicroAlbuminuria; }
            set { dataRegMicroAlbuminuria = value; }
        }
        public string RegColesteroloLDL
        {
            get { return regColesteroloLDL; }
            set { regColesteroloLDL = value; }
        }
        public DateTime? DataRegColesteroloLDL
        {
            get { return dataRegColesteroloLDL; }
            set { dataRegColesteroloLDL = value; }
        }
        public string RegFundus
        {
            get { return regFundus; }
            set { regFundus = value; }
        }
        public DateTime? DataFundus
        {
            get { return dataFundus; }
            set { dataFundus = value; }
        }


        
    }

    /// <summary>
    /// Adds the RegPao flag. Both constructors write every value through the properties, and the
    /// values the parameterless one writes equal the field defaults.
    /// </summary>
    public class DiabetePDTA : DiabetePDTABase
    {
        private bool regPao;
       
        public DiabetePDTA() : base()
        {
            this.RegICDIXdiabete = null;
            this.DataDiagnosi = null;
            this.RegGlicata = null;
            this.DataRegGlicata = null;
            this.RegPao = false;
            this.DataRegPao = null;
            this.RegCreatinina = null;
            this.DataRegCreatinina = null;
            this.RegMicroAlbuminuria = null;
            this.DataRegMicroAlbuminuria = null;
            this.RegColesteroloLDL = null;
            this.DataRegColesteroloLDL = null;
            this.RegFundus = null;
            this.DataFundus = null;
        }

        /// <summary>
        /// Positional constructor that stores each argument as given. Neighbouring parameters
        /// mostly share a type (string or DateTime?), so a call site that swaps two of them still
        /// compiles.
        /// </summary>
        public DiabetePDTA(string _regICDIXdiabete, 
            DateTime? _dataDiagnosi, 
            string _regGlicata, 
            DateTime? _dataRegGlicata, 
            bool _regPao, 
            DateTime? _dataRegPao, 
            string _regCreatinina, 
            DateTime? _dataRegCreatinina, 
            string _regMicroAlbuminuria, 
            DateTime? _dataRegMicroAlbuminuria, 
            string _regColesteroloLDL, 
            DateTime? _dataRegColesteroloLDL, 
            string _regFundus, 
            DateTime? _dataFundus)
        {
            this.RegICDIXdiabete = _regICDIXdiabete;
            this.DataDiagnosi = _dataDiagnosi;
            this.RegGlicata = _regGlicata;
            this.DataRegGlicata = _dataRegGlicata;
            this.RegPao = _regPao;
            this.DataRegPao = _dataRegPao;
            this.RegCreatinina = _regCreatinina;
            this.DataRegCreatinina = _dataRegCreatinina;
            this.RegMicroAlbuminuria = _regMicroAlbuminuria;
            this.DataRegMicroAlbuminuria = _dataRegMicroAlbuminuria;
            this.RegColesteroloLDL = _regColesteroloLDL;
            this.DataRegColesteroloLDL = _dataRegColesteroloLDL;
            this.RegFundus = _regFundus;
            this.DataFundus = _dataFundus;
        }


        public bool RegPao
        {
            get { return regPao; }
            set { regPao = value; }
        }

    }

    /// <summary>
    /// Adds only RegSenPressoria. It declares no constructor, so every value starts null.
    /// </summary>
    public class DiabetePDTA3 : DiabetePDTABase
    {
        private string regSenPressoria;

        public string RegSenPressoria 
        {
            get { return regSenPressoria; }
            set { regSenPressoria = value; }
        }


    }

    /// <summary>
    /// Inherits RegPao from DiabetePDTA but not its 14-argument constructor, because constructors
    /// are not inherited. With none declared here, only the implicit parameterless one exists, and
    /// it runs DiabetePDTA() first. Every field added here starts null or false and must be set
    /// through its property.
    /// </summary>
    public class DiabetePDTA15 : DiabetePDTA
    {
        /// <summary>
        /// Minimum and maximum are separate strings, and nothing checks that one is below the
        /// other.
        /// </summary>
        private string regPAOmin;
        private string regPAOmax;
        private string regGlicemia;
        private DateTime? dateRegGlicemia;
        /// <summary>
        /// A flag with its own date, unlike the string-valued readings around it.
        /// </summary>
        private bool regUrine;
        private DateTime? dateRegUrine;
        /// <summary>
        /// Total cholesterol, HDL and triglycerides each pair a string with a nullable date. Two
        /// date properties are named differently from their fields: DataRegColesteroloTot and
        /// DataRegHDL.
        /// </summary>
        private string regColesteroloTOT;
        private DateTime? dataregColesteroloTOT;
        private string regColesteroloHDL;
        private DateTime? dataregHDL;
        private string regTRIGLICERIDI;
        private DateTime? dataregTRIGLICERIDI;


        public string RegPAOmax
        {
            get { return regPAOmax; }
            set { regPAOmax = value; }
        }
        public string RegPAOmin
        {
            get { return regPAOmin; }
            set { regPAOmin = value; }
        }
        public string RegGlicemia
        {
            get { return regGlicemia; }
            set { regGlicemia = value; }
        }
        public DateTime? DateRegGlicemia
        {
            get { return dateRegGlicemia; }
            set { dateRegGlicemia = value; }

        }
        public bool RegUrine
        {
            get { return regUrine; }
            set { regUrine = value; }

        }
        public DateTime? DateRegUrine
        {
            get { return dateRegUrine; }
            set { dateRegUrine = value; }

        }

        public string RegColesteroloTOT
        {
            get { return regColesteroloTOT; }
            set { regColesteroloTOT = value;}
        }

        public DateTime? DataRegColesteroloTot
        {
            get { return dataregColesteroloTOT; }
            set { dataregColesteroloTOT = value; }
        }
        public string RegColesteroloHDL
        {
            get { return regColesteroloHDL; }
            set { regColesteroloHDL = value; }
        }
        public DateTime? DataRegHDL
        {
            get { return dataregHDL; }
            set { dataregHDL = value; }

        }

        public string RegTrigliceridi
        {
            get { return regTRIGLICERIDI; }
            set { regTRIGLICERIDI = value; }
        }

        public DateTime? DataRegTrigliceridi
        {
            get { return dataregTRIGLICERIDI; }
            set { dataregTRIGLICERIDI = value; }

        }

    }


    /// <summary>
    /// Extends the smaller BPCOpdta3 with an influenza vaccination flag and date and the
    /// BroncoDilatatoreATCR03 flag. The DataATCR03 date that goes with that flag is inherited from
    /// the base. BPCOpdta15 in turn extends this class.
    /// </summary>
    public class BPCOpdta : BPCOpdta3
    {
        private bool vaccInfluenza;
        private DateTime? dataVaccinoInfluenza;
        private bool broncoDilatatoreATCR03;


        /// <summary>
        /// Writes inherited values through properties and its own three straight to fields. The
        /// result matches a freshly defaulted instance.
        /// </summary>
        public BPCOpdta() : base()
        {
            this.RegICDIXbpco = null;
            this.DataDiagnosi = null;
            this.Per100FEV1 = null;
            this.DataSpirometria = null;
            this.RegStadioAgenas = null;
            this.DataRegStadio = null;
            this.vaccInfluenza = false;
            this.dataVaccinoInfluenza = null;
            this.broncoDilatatoreATCR03 = false;
            this.DataATCR03 = null;
        }

        /// <summary>
        /// Takes FEV1 and spirometry before the Agenas stage, the reverse of the base field order.
        /// Several neighbouring parameters share a type, so a reordered call still compiles.
        /// </summary>
        public BPCOpdta(string _regICDIXbpco,
            DateTime? _dataDiagnosi,
            string _per100FEV1,
            DateTime? _dataSpirometria,
            string _RegStadioAgenas,
            DateTime? _dataRegStadio,
            bool _VaccInfluenza,
            DateTime? _dataVaccinoInfluenza,
            bool _broncoDilatatoreATCR03,
            DateTime? _dataATCR03
            )


        {
            this.RegICDIXbpco = _regICDIXbpco;
            this.DataDiagnosi = _dataDiagnosi;
            this.Per100FEV1 = _per100FEV1;
            this.DataSpirometria = _dataSpirometria;
            this.RegStadioAgenas = _RegStadioAgenas;
            this.DataRegStadio = _dataRegStadio;
            this.vaccInfluenza = _VaccInfluenza;
            this.dataVaccinoInfluenza = _dataVaccinoInfluenza;
            this.broncoDilatatoreATCR03 = _broncoDilatatoreATCR03;
            this.DataATCR03 = _dataATCR03;


        }

        public bool VaccInfluenza
        {
            get { return vaccInfluenza; }
            set { vaccInfluenza = value; }
        }
        public DateTime? DataVaccinoInfluenza
        {
            get { return dataVaccinoInfluenza; }
            set { dataVaccinoInfluenza = value; }
        }
        public bool BroncoDilatatoreATCR03
        {
            get { return broncoDilatatoreATCR03; }
            set { broncoDilatatoreATCR03 = value; }
        }
    }

    /// <summary>
    /// Root of the BPCO records despite its suffix. PDTA3 uses it directly, BPCOpdta extends it,
    /// and BPCOpdta15 extends BPCOpdta. It declares no constructor, so every value starts null.
    /// </summary>
    public class BPCOpdta3
    {
        private string regICDIXbpco;
        private DateTime? dataDiagnosi;
        private string regStadioAgenas;
        private DateTime? dataRegStadio;
        private string per100FEV1;
        private DateTime? dataSpirometria;
        private DateTime? dataATCR03;

        public string RegICDIXbpco
        {
            get { return regICDIXbpco; }
            set { regICDIXbpco = value; }
        }
        public DateTime? DataDiagnosi
        {
            get { return dataDiagnosi; }
            set { dataDiagnosi = value; }
        }
        public string RegStadioAgenas
        {
            get { return regStadioAgenas; }
            set { regStadioAgenas = value; }
        }
        public DateTime? DataRegStadio
        {
            get { return dataRegStadio; }
            set { dataRegStadio = value; }
        }
        /// <summary>
        /// Stored as text, so no percentage range is enforced.
        /// </summary>
        public string Per100FEV1
        {
            get { return per100FEV1; }
            set { per100FEV1 = value; }
        }
        public DateTime? DataSpirometria
        {
            get { return dataSpirometria; }
            set { dataSpirometria = value; }
        }

        public DateTime? DataATCR03 
        {
            get { return dataATCR03; }
            set { dataATCR03 = value; }
        }
    }

    /// <summary>
    /// Adds saturation and MRC readings with dates. With no constructor of its own, it can only be
    /// created through the parameterless path, which runs BPCOpdta() first; the ten-argument
    /// BPCOpdta constructor cannot be used for it.
    /// </summary>
    public class BPCOpdta15 : BPCOpdta
    {
        private string regSaturazione;
        private DateTime? dataregSaturazione;
        private string regMRC;
        private DateTime? dataregMRC;

        public string RegSaturazione
        {
            get { return regSaturazione; }
            set { regSaturazione = value; }
        }

        public DateTime? DataRegSaturazione
        {
            get { return dataregSaturazione; }
            set { dataregSaturazione = value; }
        }

        public string RegMRC
        {
            get { return regMRC; }
            set { regMRC = value; }
        }

        public DateTime? DataRegMRC
        {
            get { return dataregMRC; }
            set { dataregMRC = value; }
        }
    }

    /// <summary>
    /// TAO record used by PDTA15. It has no inheritance link to the other record types.
    /// </summary>
    public class TaoPdta
    {

        private string codiceTao;
        private DateTime? dateDiagnosiTao;
        private string regINR;
        private DateTime? dateINR;
        /// <summary>
        /// A non-nullable decimal, unlike the string readings elsewhere, so an unset value reads as
        /// 0 rather than null. DatePer100TTR is nullable and set separately.
        /// </summary>
        private decimal per100TTR;
        private DateTime? datePer100TTR;

        public string CodiceTao
        {
            get { return codiceTao; }
            set { codiceTao = value; }
        }

        public DateTime? DateDiagnosiTao
        {
            get { return dateDiagnosiTao; }
            set { dateDiagnosiTao = value; }
        }

        public string RegINR
        {
            get { return regINR; }
            set { regINR = value; }
        }

        public DateTime? DateINR
        {
            get { return dateINR; }
            set { dateINR = value; }
        }

        public decimal Per100TTR
        {
            get { return per100TTR; }
            set { per100TTR = value; }
        }

        public DateTime? DatePer100TTR
        {
            get { return datePer100TTR; }
            set { datePer100TTR = value; }
        }
    }
}

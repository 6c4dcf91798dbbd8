/*
 * These are the data shapes for a report. Relatorio keeps an id string and a name string for each
 * level and role, a set of flags, and two lists of nested records. MembroInRelatorio nests one
 * presence-and-reason object for each kind of meeting next to a string for that kind. None of
 * these classes has logic, so the defaults are those of C#: strings and lists start null, flags
 * start false, numbers start at zero and dt_cad starts at DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace Koi
{
    public class Relatorio
    {
        public string _id { get; set; }
        /// <summary>
        /// This is an int here, but CelulasToListRelatorios keeps a property with the same name as
        /// a string, so a value moved between them needs a conversion such as ToString.
        /// </summary>
        public int nrRelatorio { get; set; }
        public string _id_Congregacao { get; set; }
        public string nm_Congregacao { get; set; }
        public string _id_Rede { get; set; }
        public string nm_Rede { get; set; }
        public string _id_Regiao { get; set; }
        public string nm_Regiao { get; set; }
        public string _id_Distrito { get; set; }
        public string nm_Distrito { get; set; }
        public string _id_Area { get; set; }
        public string nm_Area { get; set; }
        public string _id_Setor { get; set; }
        public string nm_Setor { get; set; }
        public string _id_Celula { get; set; }
        public string nm_Celula { get; set; }
        public string _id_Lider { get; set; }
        public string nm_Lider { get; set; }
        public string _id_Anfitriao { get; set; }
        public string nm_Anfitriao { get; set; }
        public string _id_Colider { get; set; }
        public string nm_Colider { get; set; }
        public string _id_Supervisor { get; set; }
        public string nm_Supervisor { get; set; }
        /// <summary>
        /// The delivery date is kept as a string, unlike dt_cad, so this class does no parsing or
        /// checking of the date.
        /// </summary>
        public string dataEntregaRelatorio { get; set; }
        public bool supervisonada { get; set; }
        public bool relatorioEntrege { get; set; }
        public bool ocorreuCelula { get; set; }
        public string motivoNaoOcorreuCelula { get; set; }
        public string _id_entreguePor { get; set; }
        public string nm_entregaPor { get; set; }
        public bool entreguePorSupervisor { get; set; }
        public string oferta { get; set; }
        public string _id_Tesoureiro { get; set; }
        public string nm_Tesoureiro { get; set; }
        public string _id_supervisionadoPor { get; set; }
        /// <summary>
        /// token and baseUsed also appear on reqGetRelatorioByCelula with the same string type.
        /// </summary>
        public string token { get; set; }
        public string baseUsed { get; set; }
        public DateTime dt_cad { get; set; }
        public string nm_supervisionadoPor { get; set; }

        /// <summary>
        /// Both lists stay null until someone assigns them, so code that loops over members or
        /// visitors must create them or check them first.
        /// </summary>
        public List<MembroInRelatorio> membros { get; set; }
        public List<Visitante> visitantes { get; set; }


    }

    /// <summary>
    /// CelulaPresenca, Discipulado, Tadel and Celebracao have the same two fields but are separate
    /// types, so a value of one cannot go into another's property without copying presenca and
    /// motivo by hand.
    /// </summary>
    public class CelulaPresenca
    {
        public bool presenca { get; set; }
        public string motivo { get; set; }
    }

    public class Discipulado
    {
        public bool presenca { get; set; }
        public string motivo { get; set; }
    }

    public class Tadel
    {
        public bool presenca { get; set; }
        public string motivo { get; set; }
    }

    public class Celebracao
    {
        public bool presenca { get; set; }
        public string motivo { get; set; }
    }

    public class MembroInRelatorio
    {
        public string _id { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Each uriPres string sits next to its matching presence object, and nothing in this class
        /// keeps the two in step.
        /// </summary>
        public string uriPresCelula { get; set; }
        public CelulaPresenca celula { get; set; }
        public string uriPresDiscipulado { get; set; }
        public Discipulado discipulado { get; set; }
        public string uriPresTadel { get; set; }
        public Tadel tadel { get; set; }
        public string uriPresCelebracao { get; set; }
        public Celebracao celebracao { get; set; }
    }

    public class Visitante
    {
        public string nm_Visitante { get; set; }
        public string tel_Visitante { get; set; }
    }
}

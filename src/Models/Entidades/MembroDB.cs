/*
 * Mutable shape for one member record: identity, contact and address strings, paired _id_/nm_
 * fields for each level it sits under, flags and dates, nested notificacao and trilho lists, and
 * seven string lists under the user section. There is no logic or validation, so each id and its
 * name can drift apart unless whoever sets them updates both.
 */
using System;
using System.Collections.Generic;

namespace Koi.Models.Entidades
{
    public class MembroDB
    {
        public string _id { get; set; }
        // IDS FIXOS (UTILIZADOS PARA RELATORIOS/INVENTARIOS)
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
        // IDS/NM MUTAVEIS PARA RELATORIOS/INVENTARIOS
        public string _id_Celula { get; set; }
        public string nm_Celula { get; set; }
        public string _id_Discipulador { get; set; }
        public string nm_Discipulador { get; set; }

        public string name { get; set; }
        public string telefone { get; set; }
        public string endereco { get; set; }
        public int nivel { get; set; }
        public string uri_Img_perfil { get; set; }
        public bool batizado { get; set; }
        /// <summary>
        /// DateTime is a value type, so data_Nasc and dt_Cad read DateTime.MinValue when never
        /// assigned, not null.
        /// </summary>
        public DateTime data_Nasc { get; set; }
        public string sexo { get; set; }
        public bool encontro { get; set; }
        public string cep { get; set; }
        public string complemento { get; set; }
        public string bairro { get; set; }
        /// <summary>
        /// Both lists start null, not empty; check before iterating or adding.
        /// </summary>
        public List<notificacao> notificacoes { get; set; }
        public List<trilho> trilhos { get; set; }
        public DateTime dt_Cad { get; set; }
        public string email { get; set; }
        public int status { get; set; }
        public string motivoInativa { get; set; }
        public string inativadoPor { get; set; }

        // MODULO USUARIO

        public string id_Funcao { get; set; }

        /// <summary>
        /// Each *Lider list holds plain strings and starts null; nothing here ties them to the _id
        /// fields above.
        /// </summary>
        public List<string> celulasLider { get; set; }

        public List<string> setoresLider { get; set; }

        public List<string> areasLider { get; set; }

        public List<string> distritosLider { get; set; }

        public List<string> regioesLider { get; set; }

        public List<string> redesLider { get; set; }

        public List<string> congregacoesLider { get; set; }
    }
}

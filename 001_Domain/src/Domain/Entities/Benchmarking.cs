/*
 * Holds a benchmarking header with a required description, optional state and municipality links,
 * a status that starts as "A", and the BenchmarkingItem rows that belong to it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;


namespace Pelrifen.Domain.Entities
{
    public class Benchmarking
    {
        public Benchmarking()
        {
            // Starting with an empty set lets callers add items to a new instance without first
            // checking for null.
            BenchmarkingItem = new HashSet<BenchmarkingItem>();
        }

        public int Id { get; set; }

        [Display(Name = "Descrição")]
        [Required(ErrorMessage = "Informe a Descrição.")]
        [StringLength(60, MinimumLength = 1, ErrorMessage = "A {0} deve ter entre {2} e {1} caracteres.")]
        public string Descricao { get; set; }

        public int? MunicipioId { get; set; }
        public int? EstadoId { get; set; }
        public string Status { get; set; } = "A";

        public virtual Estado Estado { get; set; }
        public virtual Municipio Municipio { get; set; }
        public virtual ICollection<BenchmarkingItem> BenchmarkingItem { get; set; }
    }
}
